/*
 * Maps one t_connector row through DataSource attributes and loads related data lazily. Tags,
 * constraints and ends are each fetched through Repository.GetItems on first read and then cached
 * in their list fields. The tag and constraint queries are skipped when the repository's hash sets
 * show the connector has none, so such a connector reads as an empty list without a database round
 * trip. Notes are stored raw and converted to text or HTML by the repository on each read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RepositoryAccess
{
  public class EAConnector : RepositoryItem
  {
    private List<EATag> _Tags;
    private List<EAConstraint> _Constraints;
    private List<EAConnectorEnd> _ConnectorEnds;

    [Description("Connector ID.")]
    [DataSource(DBTableName.t_connector, "connector_id", uniqueKey: true)]
    public string ID { get; internal set; }

    [Description("The ElementID of the element at the source end of this connector.")]
    [DataSource(DBTableName.t_connector, "start_object_id", uniqueKey: true)]
    public string SourceID { get; internal set; }

    [Description("The ElementID of the element at the target end of this connector.")]
    [DataSource(DBTableName.t_connector, "end_object_id", uniqueKey: true)]
    public string DestID { get; internal set; }

    [Description("Connector GUID.")]
    [DataSource(DBTableName.t_connector, "ea_guid")]
    public string GUID { get; internal set; }

    [Description("The name of the connector.")]
    [DataSource(DBTableName.t_connector, "name")]
    public string Name { get; internal set; }

    [DataSource(DBTableName.t_connector, "styleex")]
    internal string StyleEx { get; set; }

    [Description("Connector alias.")]
    public string Alias
    {
      get
      {
        // Pulls the alias entry out of the semicolon-separated StyleEx text: for "alias=Foo;Bar=1"
        // the lazy group stops at the first semicolon and yields "Foo". Without an alias entry the
        // result is the empty string.
        Match m = new Regex("(?:^|;)alias=(.*?)(?:;|$)").Match(StyleEx);
        if (m.Success) { return m.Groups[1].Value; }
        return "";
      }
    }

    [Description("The connector direction, which can be set to one of the following: Unspecified, Bi-Directional, " +
                 "Source -> Destination, Destination -> Source.")]
    [DataSource(DBTableName.t_connector, "direction")]
    public string Direction { get; internal set; }

    [Description("The connector type; valid types are held in the t_connectortypes table.")]
    [DataSource(DBTableName.t_connector, "connector_type")]
    public string Type { get; internal set; }

    [DataSource(DBTableName.t_connector, "notes")]
    public string _Notes { get; internal set; }

    [Description("Notes in plain text format (i.e. without formatting).")]
    public string Notes => Repository.GetFormatFromField(EAFieldFormat.TXT, this._Notes);
    
    [Description("Notes in HTML format.")]
    public string NotesHtml => Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes);

    [DataSource(DBTableName.t_connector, "pdata1")]
    public string PData1 { get; internal set; }

    [Description("A flag indicating that the connector is a leaf.")]
    [DataSource(DBTableName.t_connector, "isleaf")]
    public bool IsLeaf { get; internal set; }

    [Description("A flag indicating that the connector is a root.")]
    [DataSource(DBTableName.t_connector, "isroot")]
    public bool IsRoot { get; internal set; }

    [Description("A flag indicating that the connector is a specification.")]
    [DataSource(DBTableName.t_connector, "isspec")]
    public bool IsSpecification { get; internal set; }

    [Description("The stereotype for the connector.")]
    [DataSource(DBTableName.t_connector, "stereotype")]
    public string Stereotype { get; internal set; }

    [Description("List of tags defined for the connector.")]
    public IReadOnlyList<EATag> Tags
    {
      get
      {
        // Loaded once on first access; later reads return the same cached list wrapped read-only,
        // and the two lists below follow the same pattern.
        if (this._Tags == null) { this._Tags = this.GetTags(); }
        return this._Tags.AsReadOnly();
      }
    }

    [Description("List of constraints defined for the connector.")]
    public IReadOnlyList<EAConstraint> Constraints
    {
      get
      {
        if (this._Constraints == null) { this._Constraints = this.GetConstraints(); }
        return this._Constraints.AsReadOnly();
      }
    }

    [Description("List of connector ends defined for the connector.")]
    public IReadOnlyList<EAConnectorEnd> ConnectorEnds
    {
      get
      {
        if (this._ConnectorEnds == null) { this._ConnectorEnds = this.GetConnectorEnds(); }
        return this._ConnectorEnds.AsReadOnly();
      }
    }

    internal EAConnector(EAElement parent) : base(parent) { }

    /// <summary>
    /// Fetches the object rows at both ends, joined to this connector by GUID and ordered by
    /// object_id, so list order follows the IDs rather than the direction. For a connector from
    /// element 9 to element 3, the target end (3) comes first. Each call runs the query again; only
    /// ConnectorEnds caches the result.
    /// </summary>
    internal List<EAConnectorEnd> GetConnectorEnds()
    {
      List<EAConnectorEnd> ends = this.Repository.GetItems(typeof(EAConnectorEnd), this,
          "WHERE " + DBTableName.t_connector.ToString() + ".ea_guid='" + this.GUID + "' AND (" +
          DBTableName.t_object.ToString() + ".object_id=" + this.SourceID + " OR " +
          DBTableName.t_object.ToString() + ".object_id=" + this.DestID + ")",
          "ORDER BY object_id", assertNonEmptyList: true).Cast<EAConnectorEnd>().ToList();
      // A self-connector matches its one object row once; the target end reads that row too.
      if (this.SourceID == this.DestID) { ends.Add(ends[0].AsSelfConnectorTarget()); }
      return ends;
    }

    private List<EAConstraint> GetConstraints()
    {
      List<EAConstraint> constraints = new List<EAConstraint>();
      // ID is parsed as an int to look it up in the precomputed set, so a non-numeric ID makes
      // int.Parse throw. A connector missing from the set gets an empty list and no query runs.
      if (this.Repository.DBHashTable.ConnectorsHavingConstraint.Contains(int.Parse(this.ID)))
      {
        // constraint is an SQL keyword, so the ordering column is escaped through DBFunctions for
        // the active database. Rows are sorted by constraint name and each is wrapped in the
        // shared EAConstraint shape.
        foreach (EAConnectorConstraint constraint in this.Repository.GetItems(typeof(EAConnectorConstraint), this, 
          "WHERE connectorid=" + this.ID, "ORDER BY " + DBTableName.t_connectorconstraint.ToString() + "." +
          this.Repository.DBFunctions.EscapeColumnName(DBTableName.t_connectorconstraint, "constraint"),
          assertNonEmptyList: true))
        {
          constraints.Add(new EAConstraint(constraint));
        }
      }
      return constraints;
    }

    private List<EATag> GetTags()
    {
      List<EATag> tags = new List<EATag>();
      if (this.Repository.DBHashTable.ConnectorsHavingTag.Contains(int.Parse(this.ID)))
      {
        // Tag rows are keyed by their elementid column, which holds this connector's ID; they are
        // sorted by property name and wrapped as EATag.
        foreach (EAConnectorTag tag in this.Repository.GetItems(typeof(EAConnectorTag), this,
          "WHERE elementid=" + this.ID, "ORDER BY property",
          assertNonEmptyList: true))
        {
          tags.Add(new EATag(tag));
        }
      }
      return tags;
    }
  }
}
