/*
 * Maps one t_diagram row and adds extent figures computed by subqueries over the diagram's
 * objects. The rendered image and the object list are each loaded through the repository on first
 * read and cached in fields, while GetDiagramObjects itself queries again on every call. A diagram
 * can belong to a package or to an element, matching its two constructors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RepositoryAccess
{
  public class EADiagram : RepositoryItem
  {
    private string _MaxRight;
    private string _MaxBottom;
    private byte[] _Image;
    private List<EADiagramObject> _DiagramObjects;

    [Description("Diagram ID.")]
    [DataSource(DBTableName.t_diagram, "diagram_id", uniqueKey: true)]
    public string ID { get; internal set; }

    [Description("The ID of the Package that the diagram belongs to.")]
    [DataSource(DBTableName.t_diagram, "package_id")]
    public string PackageID { get; internal set; }

    [Description("ID of the element the diagram is child of. Contains 0 if the diagram is child of the package.")]
    [DataSource(DBTableName.t_diagram, "parentid")]
    public string ParentID { get; internal set; }

    [Description("Diagram GUID.")]
    [DataSource(DBTableName.t_diagram, "ea_guid")]
    public string GUID { get; internal set; }

    [Description("The name of the diagram.")]
    [DataSource(DBTableName.t_diagram, "name")]
    public string Name { get; internal set; }

    [DataSource(DBTableName.t_diagram, "notes")]
    internal string _Notes { get; set; }
    
    [Description("Notes in plain text format (i.e. without formatting).")]
    public string Notes => Repository.GetFormatFromField(EAFieldFormat.TXT, this._Notes);
    
    [Description("Notes in HTML format.")]
    public string NotesHtml => Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes);

    /// <summary>
    /// Selected as a correlated subquery under the alias maxright, giving the largest rectright
    /// among this diagram's objects.
    /// </summary>
    [DataSource(DBTableName.t_diagramobjects, "(SELECT MAX(t.rectright) FROM t_diagramobjects t WHERE t.diagram_id=" +
                                              "t_diagram.diagram_id)", "maxright")]
    internal string MaxRight
    {
      get
      {
        Match m;
        // Keeps only the leading digits of the stored text, so "1200.5" gives "1200", and a value
        // with no leading digit, such as "-30", gives "0".
        if (!(m = new Regex("^[0-9]+").Match(this._MaxRight)).Success) return "0";
        return m.Value;
      }
      set => this._MaxRight = value;
    }

    /// <summary>
    /// ABS(rectbottom*1) forces a numeric value and counts a negative bottom by its magnitude, so
    /// -450 contributes 450 to the maximum.
    /// </summary>
    [DataSource(DBTableName.t_diagramobjects, "(SELECT MAX(ABS(t.rectbottom*1)) FROM t_diagramobjects t WHERE t" +
                                              ".diagram_id=t_diagram.diagram_id)", "maxbottom")]
    internal string MaxBottom
    {
      get
      {
        Match m;
        if (!(m = new Regex("^[0-9]+").Match(this._MaxBottom)).Success) return "0";
        return m.Value;
      }
      set => this._MaxBottom = value;
    }

    [DataSource(DBTableName.t_diagram, "pdata")]
    internal string PDATA { get; set; }

    [DataSource(DBTableName.t_diagram, "cx")]
    internal string CX { get; set; }

    [DataSource(DBTableName.t_diagram, "cy")]
    internal string CY { get; set; }

    public byte[] Image
    {
      get
      {
        // Fetched once through the repository and cached; later reads return the same array.
        if (this._Image == null) { this._Image = this.Repository.GetDiagramImage(this); }
        return this._Image;
      }
    }

    [Description("A base64 encoded diagram image in PNG format.")]
    public string ImagePng { get { return System.Convert.ToBase64String(this.Image); } }

    [Description("The diagram type for example Activity or Logical.")]
    [DataSource(DBTableName.t_diagram, "diagram_type")]
    public string Type { get; set; }

    [Description("List of diagram objects displayed on the diagram.")]
    public IReadOnlyList<EADiagramObject> DiagramObjects
    {
      get
      {
        if (this._DiagramObjects == null) { this._DiagramObjects = this.GetDiagramObjects(); }
        return this._DiagramObjects.AsReadOnly();
      }
    }

    [DataSource(DBTableName.t_diagram, "tpos")]
    public string TreePos { get; internal set; }

    internal EADiagram(EAPackage parent) : base(parent) {}

    internal EADiagram(EAElement parent) : base(parent) {}

    public List<EADiagramObject> GetDiagramObjects()
    {
      // Joins each t_diagramobjects row to its t_object row and orders the results by sequence. An
      // empty result is allowed here, so a diagram with no objects yields an empty list.
      return this.Repository.GetItems(typeof(EADiagramObject), this,
        "WHERE " + DBTableName.t_diagramobjects.ToString() + ".diagram_id=" + this.ID + " AND " +
        DBTableName.t_object.ToString() + ".object_id=" + DBTableName.t_diagramobjects.ToString() + ".object_id",
        "ORDER BY sequence", assertNonEmptyList: false).Cast<EADiagramObject>().ToList();
    }
  }
}
