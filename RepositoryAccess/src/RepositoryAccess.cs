namespace RepositoryAccess
{
    public enum EAFieldFormat
    {
        TXT, HTML
    }

    /// <summary>
    /// This enum specifies repository type constants. It should be set to the actual repository
    /// if/when the repository connection is established. It can be retrieved at any time
    /// using the GetRepositoryType() function.
    /// </summary>
    public enum EARepositoryType
    {
        /// <summary>
        /// Engine constants returned by GetRepositoryType.
        /// </summary>
        ACCESS2007, ASA, SQLSVR, MYSQL, ORACLE, POSTGRES, FIREBIRD, SL3, UNKNOWN
    }
}
