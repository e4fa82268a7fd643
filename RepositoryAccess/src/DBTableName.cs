namespace RepositoryAccess
{
    /// <summary>
    /// Contains all known EA repository table names.
    /// </summary>
    public enum DBTableName
    {
        /// <summary>
        /// Names are used verbatim as SQL table names through ToString, so renaming a member
        /// changes the generated queries.
        /// </summary>
        t_package, t_diagram, t_object, t_objectproperties, t_diagramobjects, t_attribute, t_attributetag, t_operation, t_operationtag, t_operationparams,
        t_objectscenarios, t_objectconstraint, t_attributeconstraints, t_operationpres, t_operationposts, t_connector, t_connectorconstraint, t_connectortag, t_snapshot
    };
}
