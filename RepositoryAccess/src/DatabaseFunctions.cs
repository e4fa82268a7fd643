using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data;

using log4net;

namespace RepositoryAccess
{
    /// <summary>
    /// Database functions.
    /// </summary>
    public class DatabaseFunctions
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// List of columns in the software repository database for each database table.
        /// </summary>
        private Dictionary<DBTableName, List<String>> ColumnNames;

        /// <summary>
        /// The type of the database behind the software repository.
        /// </summary>
        private EARepositoryType RepositoryType;

        /// <summary>
        /// Constructor (shall be used by the RepositryAccess library).
        /// </summary>
        /// <param name="repository">The EARepository object.</param>
        internal DatabaseFunctions(EARepository repository)
        {
            if (log.IsInfoEnabled)
                log.Info("Entering function");
            if (repository == null)
                throw new ArgumentNullException("repository");

            // Get repository type.
            RepositoryType = repository.GetRepositoryType();
            if (log.IsInfoEnabled)
                log.Info("RepositoryType=" + RepositoryType.ToString());

            // Get the list of columns and table names.
            String query;
            // Each engine exposes its catalogue differently; every query aliases its result as
            // tablename and columnname, though only column positions 0 and 1 are read below.
            switch (RepositoryType)
            {
                case EARepositoryType.SQLSVR:
                case EARepositoryType.POSTGRES:
                case EARepositoryType.MYSQL:
                    query = "SELECT table_name AS tablename, column_name AS columnname from information_schema.columns"; break;
                case EARepositoryType.FIREBIRD:
                    query = "SELECT rdb$relation_name AS tablename, rdb$field_name AS columnname FROM rdb$relation_fields"; break;
                case EARepositoryType.ORACLE:
                    query = "SELECT table_name AS tablename, column_name AS columnname FROM user_tab_columns"; break;
                case EARepositoryType.SL3:
                    query = "SELECT m.name as tablename, p.name as columnname FROM sqlite_master m LEFT OUTER JOIN pragma_table_info((m.name)) p on m.name <> p.name"; break;
                case EARepositoryType.ACCESS2007:
                    // Not implemented.
                    if (log.IsInfoEnabled)
                        log.Info("Exiting function");
                    // ColumnNames stays null for this type, so EscapeColumnName cannot be used
                    // with it.
                    return;
                default:
                    throw new NotImplementedException("Repository type \"" + RepositoryType.ToString() + "\" is not implemented.");
            } // ...switch (RepositoryType)
            ColumnNames = new Dictionary<DBTableName, List<String>>();
            DataTable dt;
            repository.ExecuteSQLStatement(query, out dt);
            // An empty catalogue means the schema could not be read, and no column could then be
            // escaped.
            if (dt.Rows.Count == 0)
                throw new Exception("Repository access error. Could not get database schema.");
            else
            {
                for (Int32 i = 0; i < dt.Rows.Count; i++)
                {
                    DBTableName tableName;
                    // Names are stripped of spaces and lowered before parsing, because some
                    // engines pad names with blanks or return them in upper case; tables with no
                    // matching enum value are skipped.
                    if (Enum.TryParse(dt.Rows[i][0].ToString().Replace(" " ,"").ToLower(), out tableName))
                    {
                        if (ColumnNames.ContainsKey(tableName) == false)
                            ColumnNames.Add(tableName, new List<String>());
                        // The column name keeps the case the database reports, so the escaped name
                        // matches the stored identifier exactly.
                        ColumnNames[tableName].Add(dt.Rows[i][1].ToString().Replace(" ", ""));
                    } // ...if (Enum.TryParse(dt.Rows[i][0].ToString().Replace(" " ,"").ToLower(), out tableName))
                } // ...for (Int32 i = 0; i < dt.Rows.Count; i++)
            } // ...else if (dt.Rows.Count == 0)

            if (log.IsInfoEnabled)
                log.Info("Exiting function");
        } // ...constructor()

        /// <summary>
        /// Escapes the column name.
        /// </summary>
        /// <param name="tableName">The name of the database table.</param>
        /// <param name="columnName">The name of the database table column.</param>
        /// <returns>The properly escaped name of the database table column.</returns>
        internal String EscapeColumnName(DBTableName tableName, String columnName)
        {
            if (columnName == null)
                throw new ArgumentNullException("columnName");

            // For MS SQL Server there's no need to escape the column name.
            if (RepositoryType == EARepositoryType.SQLSVR)
                return columnName;

            String quote = "\"";
            if (RepositoryType == EARepositoryType.MYSQL)
                quote = "`";
            // A table that was not found in the schema has no entry here and makes the lookup
            // throw KeyNotFoundException.
            List<String> columns = ColumnNames[tableName];
            for (Int32 i = 0; i < columns.Count; i++)
            {
                // The match ignores case, but the name returned is the one stored in the schema,
                // which matters for engines that compare quoted names by case.
                if (String.Equals(columns[i], columnName, StringComparison.OrdinalIgnoreCase))
                    return quote + columns[i] + quote;
            } // ...for (Int32 i = 0; i < columnNames[tableName].Count; i++)
            throw new ArgumentException("Could not find \"" + columnName + "\" for table \"" + tableName.ToString() + "\" in the database schema.");
        } // ...EscapeColumnName(DBTableName, String)

        /// <summary>
        /// The Coalesce database function.
        /// </summary>
        /// <param name="columnName">The name of the database table column.</param>
        /// <param name="value">The value.</param>
        /// <returns>The database function.</returns>
        internal String Coalesce(String columnName, Int16 value)
        {
            // SQL Server gets IIF with an IS NULL test; the other engines use the standard
            // COALESCE. For example, column "x" and value 0 give "COALESCE(x,0)".
            if (RepositoryType == EARepositoryType.SQLSVR)
                return "IIF(" + columnName + " IS NULL," + value.ToString() + "," + columnName + ")";
            else
                return "COALESCE(" + columnName + "," + value.ToString() + ")";
        } // ...Coalesce(String columnName, Int16 value)

        /// <summary>
        /// The StringLength database function.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <exception cref="System.NotImplementedException">If the repository type is not supported.</exception>
        /// <returns>The database function.</returns>
        internal String StringLength(String argument)
        {
            // Each engine names its string-length function differently, so the matching name is
            // chosen here.
            switch (RepositoryType)
            {
                case EARepositoryType.MYSQL:
                case EARepositoryType.POSTGRES:
                case EARepositoryType.FIREBIRD:
                    return "CHAR_LENGTH(" + argument + ")";
                case EARepositoryType.ORACLE:
                case EARepositoryType.SL3:
                    return "LENGTH(" + argument + ")";
                case EARepositoryType.ACCESS2007:
                case EARepositoryType.SQLSVR:
                    return "LEN(" + argument + ")";
                default:
                    throw new NotImplementedException("Repository type \"" + RepositoryType.ToString() + "\" is not implemented.");
            }
        } // ...StringLength(String argument)
    }
}
