/*
 * Holds one changed column of an audit log row: its name and its old and new value text, which the
 * owning row fills in from BinContent1.
 */
namespace RepositoryAccess
{
  public class EAAuditLogRecordAffectedColumn : RepositoryItem
  {
    [Description("Name of the affected column.")]
    public string Name { get; internal set; }

    [Description("Old (original) value of the affected column.")]
    public string OldValue { get; internal set; }

    [Description("New value of the affected column.")]
    public string NewValue { get; internal set; }

    internal EAAuditLogRecordAffectedColumn(EAAuditLogRecordAffectedRow parent) : base(parent) {}
  }
}
