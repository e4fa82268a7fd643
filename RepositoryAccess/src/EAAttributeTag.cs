/*
 * Maps one row of t_attributetag onto an object: EARepository.GetItems selects the column named by
 * each DataSource property and stores its text there, and an EATag constructor then copies these
 * values into its public form.
 */
namespace RepositoryAccess
{
    internal class EAAttributeTag : RepositoryItem
    {
        [DataSource(DBTableName.t_attributetag, "propertyid")]
        internal string ID { get; set; }

        [DataSource(DBTableName.t_attributetag, "elementid")]
        internal string ParentID { get; set; }

        [DataSource(DBTableName.t_attributetag, "property")]
        internal string Name { get; set; }

        [DataSource(DBTableName.t_attributetag, "notes")]
        internal string Notes { get; set; }

        [DataSource(DBTableName.t_attributetag, "value")]
        internal string Value { get; set; }

        [DataSource(DBTableName.t_attributetag, "ea_guid")]
        internal string GUID { get; set; }

        /// <summary>
        /// GetItems finds this constructor with BindingFlags.NonPublic, so making it public would
        /// stop rows from loading.
        /// </summary>
        internal EAAttributeTag(EAAttribute parent) : base(parent)
        {
        }
    }
}
