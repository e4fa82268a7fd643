/*
 * Exposes one affected row of an audit log record by reading the parent record's two XML payloads,
 * using the row Number as the key into both. BinContent2's metadata names the repository item the
 * row belongs to, and BinContent1's LogItem lists the columns that changed. The three Item
 * properties parse BinContent2 again on every read, while the column list is built once and
 * cached. Parent must be an EAAuditLogRecord, since every lookup casts to it.
 */
using System.Collections.Generic;
using System.Xml;

namespace RepositoryAccess
{
  public class EAAuditLogRecordAffectedRow : RepositoryItem
  {
    private List<EAAuditLogRecordAffectedColumn> _AffectedColumns;

    /// <summary>
    /// Compared as text with the Number attribute of Row nodes in both XML payloads, so it must
    /// equal that attribute exactly.
    /// </summary>
    public string Number { get; internal set; }

    [Description("Returns the name of the repository item that this row is related to. " +
                 "The value is obtained using the metadata element from BinContent2.")]
    public string ItemName
    {
      get
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(((EAAuditLogRecord)Parent).BinContent2);
        // Takes the first Level node under the matching Row; the lookup expects such a node to
        // exist and reads only its Name attribute.
        return doc.SelectNodes("/metadata/Row[@Number='" + Number + "']/Level")[0].Attributes["Name"].Value;
      }
    }

    [Description("Returns the GUID of the repository item that this row is related to. " +
                 "The value is obtained using the metadata element from BinContent2.")]
    public string ItemGUID
    {
      get
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(((EAAuditLogRecord)Parent).BinContent2);
        return doc.SelectNodes("//metadata/Row[@Number='" + Number + "']/Level")[0].Attributes["GUID"].Value;
      }
    }

    [Description("Returns the type of the repository item that this row is related to. " +
                 "The value is obtained using the metadata element from BinContent2.")]
    public string ItemType
    {
      get
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(((EAAuditLogRecord)Parent).BinContent2);
        return doc.SelectNodes("/metadata/Row[@Number='" + Number + "']/Level")[0].Attributes["LevelName"].Value;
      }
    }

    public IReadOnlyList<EAAuditLogRecordAffectedColumn> AffectedColumns
    {
      get
      {
        // Built on first read and reused afterwards; the read-only wrapper keeps callers from
        // changing the cached list.
        if (_AffectedColumns == null) { _AffectedColumns = GetAffectedColumns(); }
        return _AffectedColumns.AsReadOnly();
      }
    }

    internal EAAuditLogRecordAffectedRow(EAAuditLogRecord parent) : base(parent) {}


    private List<EAAuditLogRecordAffectedColumn> GetAffectedColumns()
    {
      List<EAAuditLogRecordAffectedColumn> cols = new List<EAAuditLogRecordAffectedColumn>();
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(((EAAuditLogRecord)Parent).BinContent1);
      foreach (XmlNode colNode in doc.SelectNodes("/LogItem/Row[@Number='" + Number + "']/Column"))
      {
        EAAuditLogRecordAffectedColumn col = new EAAuditLogRecordAffectedColumn(this);
        col.Name = colNode.Attributes["Name"].Value;
        // Each Column is expected to carry Old and New children; only the first of each is read,
        // taking its Value attribute.
        col.OldValue = colNode.SelectNodes("./Old")[0].Attributes["Value"].Value;
        col.NewValue = colNode.SelectNodes("./New")[0].Attributes["Value"].Value;
        cols.Add(col);
      }
      return cols;
    }
  }
}
