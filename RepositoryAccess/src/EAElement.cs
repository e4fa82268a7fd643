/*
 * Models one row of the object table, with its columns exposed as string or bool properties that
 * DataSource attributes tie to table columns. Related items are exposed as read-only lists that
 * load on first read. Each list getter calls a private loader once and keeps the result, so later
 * reads reuse it and never see later database changes. Each loader first checks a precomputed ID
 * set on Repository.DBHashTable and calls Repository.GetItems only when this element's ID is in
 * that set. Otherwise it returns an empty list without querying. Notes are stored raw and
 * converted through the repository every time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace RepositoryAccess
{
	// Class representing an EA element.
	public class EAElement : RepositoryItem
	{
		#region "Member Variables"

		/// <summary>
		/// Backing lists for the lazy properties: null means not loaded yet, and an empty list
		/// means loaded with no matching rows.
		/// </summary>
		private List<EAElement> _Elements;
		private List<EADiagram> _Diagrams;
		private List<EADiagram> _PresentationDiagrams;
		private List<EAAttribute> _Attributes;
		private List<EAOperation> _Operations;
		private List<EAScenario> _Scenarios;
		private List<EAConstraint> _Constraints;
		private List<EAConnector> _Connectors;
		private List<EATag> _Tags;

		#endregion

		#region "Public Properties"

		/// <summary>
		/// Held as a string, but every loader below runs int.Parse on it and inserts it into SQL
		/// text, so it must hold an integer.
		/// </summary>
		[Description("Element ID.")]
		[DataSource(DBTableName.t_object, "object_id", true)]
		public string ID { get; internal set; }

		[Description("ID of the package containing the element.")]
		[DataSource(DBTableName.t_object, "package_id")]
		public string PackageID { get; internal set; }

		[Description("ID of the element this element is child of. If it's nonzero then this element is a child element (sub element or an embedded element like port or interface).")]
		[DataSource(DBTableName.t_object, "parentid")]
		public string ParentID { get; internal set; }

		[DataSource(DBTableName.t_object, "pdata1")]
		public string PData1 { get; internal set; }

		[Description("Element GUID.")]
		[DataSource(DBTableName.t_object, "ea_guid")]
		public string GUID { get; internal set; }

		[Description("The name of the element.")]
		[DataSource(DBTableName.t_object, "name")]
		public string Name { get; internal set; }

		/// <summary>
		/// Raw stored note text. Notes and NotesHtml both derive from it on every read and cache
		/// nothing.
		/// </summary>
		[DataSource(DBTableName.t_object, "note")]
		internal string _Notes { get; set; }

		[Description("Notes in plain text format (i.e. without formatting).")]
		public string Notes
		{
			// With TXT, the ODBC repository's GetFormatFromField returns the text unchanged,
			// returns "" for empty text and throws ArgumentNullException when _Notes is null.
			get { return Repository.GetFormatFromField(EAFieldFormat.TXT, this._Notes); }
		}

		[Description("Notes in HTML format.")]
		public string NotesHtml
		{
			// HTML conversion runs again on each read, so callers that use it repeatedly may want
			// to keep the result.
			get { return Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes); }
		}

		[Description("Indicates if the element is Abstract (1) or Concrete (0).")]
		[DataSource(DBTableName.t_object, "abstract")]
		public string Abstract { get; internal set; }

		[Description("A structure to hold flags concerned with Action semantics.")]
		[DataSource(DBTableName.t_object, "actionflags")]
		public string ActionFlags { get; internal set; }

		[Description("The element type (such as Class, Component).")]
		[DataSource(DBTableName.t_object, "object_type")]
		public string Type { get; internal set; }

		[Description("An alias for the element.")]
		[DataSource(DBTableName.t_object, "alias")]
		public string Alias { get; internal set; }

		[Description("Element keywords.")]
		[DataSource(DBTableName.t_object, "pdata5")]
		public string Keywords { get; internal set; }

		[Description("The element author.")]
		[DataSource(DBTableName.t_object, "author")]
		public string Author { get; internal set; }

		[Description("The version of the element.")]
		[DataSource(DBTableName.t_object, "version")]
		public string Version { get; internal set; }

		[Description("The primary stereotype of the element.")]
		[DataSource(DBTableName.t_object, "stereotype")]
		public string Stereotype { get; internal set; }

		[Description("A complexity value indicating how complex the element is; used for metric reporting and estimation. Valid values are: 1 for Easy, 2 for Medium, 3 for Difficult.")]
		[DataSource(DBTableName.t_object, "complexity")]
		public string Complexity { get; internal set; }

		[Description("The ElementID of a Classifier associated with the element; that is, the base type. Only valid for instance type elements (such as Object or Sequence).")]
		[DataSource(DBTableName.t_object, "classifier")]
		public string ClassifierID { get; internal set; }

		[Description("The date the element was created.")]
		[DataSource(DBTableName.t_object, "createddate")]
		public string CreatedDate { get; internal set; }

		[Description("The date the element was modified.")]
		[DataSource(DBTableName.t_object, "modifieddate")]
		public string ModifiedDate { get; internal set; }

		[Description("Boolean value indicating whether the element is active or not.")]
		[DataSource(DBTableName.t_object, "isactive")]
		public bool IsActive { get; internal set; }

		[Description("Boolean value indicating whether the element is in leaf node or not.")]
		[DataSource(DBTableName.t_object, "isleaf")]
		public bool IsLeaf { get; internal set; }

		[Description("Boolean value indicating whether the element is a specification or not.")]
		[DataSource(DBTableName.t_object, "isspec")]
		public bool IsSpec { get; internal set; }

		[Description("The code generation type; for example, Java, C++, C#, VBNet, Visual Basic, Delphi.")]
		[DataSource(DBTableName.t_object, "gentype")]
		public string Language { get; internal set; }

		[Description("Multiplicity value for the element.")]
		[DataSource(DBTableName.t_object, "multiplicity")]
		public string Multiplicity { get; internal set; }

		[Description("The phase the element is scheduled to be constructed in; any string value.")]
		[DataSource(DBTableName.t_object, "phase")]
		public string Phase { get; internal set; }

		[Description("The persistence associated with this element; can be Persistent or Transient.")]
		[DataSource(DBTableName.t_object, "persistence")]
		public string Persistence { get; internal set; }

		[Description("")]
		[DataSource(DBTableName.t_object, "isroot")]
		public bool IsRoot { get; internal set; }

		[Description("The element's runstate list as a string.")]
		[DataSource(DBTableName.t_object, "runstate")]
		public string RunState { get; internal set; }

		[Description("The status of the element, such as Proposed or Approved.")]
		[DataSource(DBTableName.t_object, "status")]
		public string Status { get; internal set; }

		[Description("The Scope of the element within the current Package. Valid values are: Public, Private, Protected or Package.")]
		[DataSource(DBTableName.t_object, "visibility")]
		public string Visibility { get; internal set; }

		[Description("The tree position.")]
		[DataSource(DBTableName.t_object, "tpos")]
		public string TreePos { get; internal set; }

		[Description("List of child elements of the element.")]
		public IReadOnlyList<EAElement> Elements { get { if (_Elements == null) { _Elements = GetElements(); } return _Elements.AsReadOnly(); } }

		[Description("List of child diagrams of the element.")]
		public IReadOnlyList<EADiagram> Diagrams { get { if (_Diagrams == null) { _Diagrams = GetDiagrams(); } return _Diagrams.AsReadOnly(); } }

		[Description("List of presentation diagrams (diagrams displaying the element).")]
		public IReadOnlyList<EADiagram> PresentationDiagrams { get { if (_PresentationDiagrams == null) { _PresentationDiagrams = GetPresentationDiagrams(); } return _PresentationDiagrams.AsReadOnly(); } }

		[Description("List of attributes defined for the element.")]
		public IReadOnlyList<EAAttribute> Attributes { get { if (_Attributes == null) { _Attributes = GetAttributes(); } return _Attributes.AsReadOnly(); } }

		[Description("List of operations defined for the element.")]
		public IReadOnlyList<EAOperation> Operations { get { if (_Operations == null) { _Operations = GetOperations(); } return _Operations.AsReadOnly(); } }

		[Description("List of scenarios defined for the element.")]
		public IReadOnlyList<EAScenario> Scenarios { get { if (_Scenarios == null) { _Scenarios = GetScenarios(); } return _Scenarios.AsReadOnly(); } }

		[Description("List of constraints defined for the element.")]
		public IReadOnlyList<EAConstraint> Constraints { get { if (_Constraints == null) { _Constraints = GetConstraints(); } return _Constraints.AsReadOnly(); } }

		[Description("List of connectors defined for the element.")]
		public IReadOnlyList<EAConnector> Connectors { get { if (_Connectors == null) { _Connectors = GetConnectors(); } return _Connectors.AsReadOnly(); } }

		[Description("List of tags defined for the element.")]
		public IReadOnlyList<EATag> Tags { get { if (_Tags == null) { _Tags = GetTags(); } return _Tags.AsReadOnly(); } }
	
		#endregion

		#region "Object life cycle"

		/// <summary>
		/// The four constructors let an element hang under a package, another element, a diagram or
		/// a connector. The parent is passed on to RepositoryItem.
		/// </summary>
		internal EAElement(EAPackage parent) : base(parent) { }
		internal EAElement(EAElement parent) : base(parent) { }
		internal EAElement(EADiagram parent) : base(parent) { }
		internal EAElement(EAConnector parent) : base(parent) { }

		#endregion

		#region "Object absolute members"

		/// <summary>
		/// Direct child elements: rows whose parentid equals this ID, with packages excluded. Order
		/// is tpos with NULL coalesced to short.MaxValue (32767), then name. For example, tpos
		/// values 2, NULL and 0 sort as 0, 2 and then the NULL row.
		/// </summary>
		private List<EAElement> GetElements()
		{
			var list = new List<EAElement>();
			// The hash-set check skips the query for elements that have no children. int.Parse
			// throws here if ID is not numeric.
			if (Repository.DBHashTable.ElementsHavingChildElement.Contains(int.Parse(this.ID)))
			{
				foreach (EAElement item in Repository.GetItems(typeof(EAElement), this, "WHERE object_type<>'Package' AND parentid=" + this.ID, "ORDER BY " + Repository.DBFunctions.Coalesce("tpos", short.MaxValue) + ",name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Child diagrams are matched by parentid and ordered by tpos then name, without the NULL
		/// coalescing used for elements.
		/// </summary>
		private List<EADiagram> GetDiagrams()
		{
			var list = new List<EADiagram>();
			if (Repository.DBHashTable.ElementsHavingChildDiagram.Contains(int.Parse(this.ID)))
			{
				foreach (EADiagram item in Repository.GetItems(typeof(EADiagram), this, "WHERE parentid=" + this.ID, "ORDER BY tpos,name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Diagrams that display this element: the subquery collects every diagram_id with a
		/// diagram-object row for this object_id, and the outer query loads those diagrams. A
		/// diagram that shows the element twice still comes back once because of IN.
		/// </summary>
		private List<EADiagram> GetPresentationDiagrams()
		{
			var list = new List<EADiagram>();
			if (Repository.DBHashTable.ElementsPresentedInDiagram.Contains(int.Parse(this.ID)))
			{
				foreach (EADiagram item in Repository.GetItems(typeof(EADiagram), this, "WHERE diagram_id IN (SELECT diagram_id FROM " + DBTableName.t_diagramobjects.ToString() + " WHERE object_id=" + this.ID + ")", "ORDER BY tpos,name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Attributes of this element, in their stored pos order, with name as tie-breaker.
		/// </summary>
		private List<EAAttribute> GetAttributes()
		{
			var list = new List<EAAttribute>();
			if (Repository.DBHashTable.ElementsHavingAttribute.Contains(int.Parse(this.ID)))
			{
				foreach (EAAttribute item in Repository.GetItems(typeof(EAAttribute), this, "WHERE object_id=" + this.ID, "ORDER BY pos,name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Operations use the same object_id filter and pos, name order as attributes.
		/// </summary>
		private List<EAOperation> GetOperations()
		{
			var list = new List<EAOperation>();
			if (Repository.DBHashTable.ElementsHavingOperation.Contains(int.Parse(this.ID)))
			{
				foreach (EAOperation item in Repository.GetItems(typeof(EAOperation), this, "WHERE object_id=" + this.ID, "ORDER BY pos,name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Scenarios are ordered only by evalue, so rows with equal evalue come back in database
		/// order.
		/// </summary>
		private List<EAScenario> GetScenarios()
		{
			var list = new List<EAScenario>();
			if (Repository.DBHashTable.ElementsHavingScenario.Contains(int.Parse(this.ID)))
			{
				foreach (EAScenario item in Repository.GetItems(typeof(EAScenario), this, "WHERE object_id=" + this.ID, "ORDER BY evalue", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Loads element-constraint rows and wraps each in the shared EAConstraint type. The result
		/// holds EAConstraint objects, not the loaded rows.
		/// </summary>
		private List<EAConstraint> GetConstraints()
		{
			var list = new List<EAConstraint>();
			if (Repository.DBHashTable.ElementsHavingConstraint.Contains(int.Parse(this.ID)))
			{
				// Sorts by weight and then by the constraint column, qualified with the
				// object-constraint table name. The column name is passed through
				// DBFunctions.EscapeColumnName so the database accepts it.
				foreach (EAElementConstraint item in Repository.GetItems(typeof(EAElementConstraint), this, "WHERE object_id=" + this.ID, "ORDER BY weight," + DBTableName.t_objectconstraint.ToString() + "." + Repository.DBFunctions.EscapeColumnName(DBTableName.t_attributeconstraints, "constraint"), true))
				{
					list.Add(new EAConstraint(item));
				}
			}
			return list;
		}

		/// <summary>
		/// Connectors where this element is at either end. A connector from the element to itself
		/// matches both sides of the OR but is returned as one row.
		/// </summary>
		private List<EAConnector> GetConnectors()
		{
			var list = new List<EAConnector>();
			if (Repository.DBHashTable.ElementsHavingConnector.Contains(int.Parse(this.ID)))
			{
				foreach (EAConnector item in Repository.GetItems(typeof(EAConnector), this, "WHERE start_object_id=" + this.ID + " OR end_object_id=" + this.ID, "ORDER BY name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Tags are ordered by property name and wrapped into the shared EATag type.
		/// </summary>
		private List<EATag> GetTags()
		{
			var list = new List<EATag>();
			if (Repository.DBHashTable.ElementsHavingTag.Contains(int.Parse(this.ID)))
			{
				foreach (EAElementTag item in Repository.GetItems(typeof(EAElementTag), this, "WHERE object_id=" + this.ID, "ORDER BY property", true))
				{
					list.Add(new EATag(item));
				}
			}
			return list;
		} 

		#endregion

	}
}
