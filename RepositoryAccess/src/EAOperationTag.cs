/*
 * Maps one row of t_operationtag onto an object: EARepository.GetItems selects the column named by
 * each DataSource property and stores its text there, and an EATag constructor then copies these
 * values into its public form.
 */
namespace RepositoryAccess
{
    internal class EAOperationTag : RepositoryItem
    {
        [DataSource(DBTableName.t_operationtag, "propertyid")]
        internal string ID { get; set; }

        [DataSource(DBTableName.t_operationtag, "elementid")]
        internal string ParentID { get; set; }

        [DataSource(DBTableName.t_operationtag, "property")]
        internal string Name { get; set; }

        [DataSource(DBTableName.t_operationtag, "notes")]
        internal string Notes { get; set; }

        [DataSource(DBTableName.t_operationtag, "value")]
        internal string Value { get; set; }

        [DataSource(DBTableName.t_operationtag, "ea_guid")]
        internal string GUID { get; set; }

        /// <summary>
        /// GetItems finds this constructor with BindingFlags.NonPublic, so making it public would
        /// stop rows from loading.
        /// </summary>
        internal EAOperationTag(EAOperation parent) : base(parent)
        {
        }
    }
}
