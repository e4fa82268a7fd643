/*
 * Maps one row of t_connectortag onto an object: EARepository.GetItems selects the column named by
 * each DataSource property and stores its text there, and an EATag constructor then copies these
 * values into its public form.
 */
namespace RepositoryAccess
{
    internal class EAConnectorTag : RepositoryItem
    {
        [DataSource(DBTableName.t_connectortag, "propertyid")]
        internal string ID { get; set; }

        [DataSource(DBTableName.t_connectortag, "elementid")]
        internal string ParentID { get; set; }

        [DataSource(DBTableName.t_connectortag, "property")]
        internal string Name { get; set; }

        [DataSource(DBTableName.t_connectortag, "notes")]
        internal string Notes { get; set; }

        [DataSource(DBTableName.t_connectortag, "value")]
        internal string Value { get; set; }

        [DataSource(DBTableName.t_connectortag, "ea_guid")]
        internal string GUID { get; set; }

        /// <summary>
        /// GetItems finds this constructor with BindingFlags.NonPublic, so making it public would
        /// stop rows from loading.
        /// </summary>
        internal EAConnectorTag(EAConnector parent) : base(parent)
        {
        }
    }
}
