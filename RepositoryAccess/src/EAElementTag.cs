/*
 * Maps one row of t_objectproperties onto an object, with the owner taken from object_id;
 * EARepository.GetItems fills each DataSource property with its column text, and an EATag
 * constructor then copies these values into its public form.
 */
namespace RepositoryAccess
{
    internal class EAElementTag : RepositoryItem
    {
        [DataSource(DBTableName.t_objectproperties, "propertyid")]
        internal string ID { get; set; }

        [DataSource(DBTableName.t_objectproperties, "object_id")]
        internal string ParentID { get; set; }

        [DataSource(DBTableName.t_objectproperties, "property")]
        internal string Name { get; set; }

        [DataSource(DBTableName.t_objectproperties, "notes")]
        internal string Notes { get; set; }

        [DataSource(DBTableName.t_objectproperties, "value")]
        internal string Value { get; set; }

        [DataSource(DBTableName.t_objectproperties, "ea_guid")]
        internal string GUID { get; set; }

        /// <summary>
        /// GetItems finds this constructor with BindingFlags.NonPublic, so making it public would
        /// stop rows from loading.
        /// </summary>
        internal EAElementTag(EAElement parent) : base(parent)
        {
        }
    }
}
