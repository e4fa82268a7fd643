/*
 * Models one row of the operation table, which belongs to an element, with columns mapped to
 * properties. Parameters, constraints and tags are read-only lists loaded on first read and then
 * kept. Each loader checks a precomputed ID set on Repository.DBHashTable before it calls
 * Repository.GetItems, and returns an empty list without querying when the ID is absent. The
 * constraints list merges preconditions and postconditions into the shared EAConstraint type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace RepositoryAccess
{
	// Class representing an EA operation.
	public class EAOperation : RepositoryItem
	{
		#region "Member Variables"

		/// <summary>
		/// Null means not loaded yet. Each list is filled once by its Get method and reused
		/// afterwards.
		/// </summary>
		private List<EAParameter> _Parameters;
		private List<EAConstraint> _Constraints;
		private List<EATag> _Tags;

		#endregion

		#region "Public Properties"

		[Description("Operation ID.")]
		[DataSource(DBTableName.t_operation, "operationid", true)]
		public string ID { get; internal set; }

		[Description("Returns the ElementID of the element that the operation belongs to.")]
		[DataSource(DBTableName.t_operation, "object_id")]
		public string ParentID { get; internal set; }

		[Description("Operation GUID.")]
		[DataSource(DBTableName.t_operation, "ea_guid")]
		public string GUID { get; internal set; }

		[Description("The name of the operation.")]
		[DataSource(DBTableName.t_operation, "name")]
		public string Name { get; internal set; }

		/// <summary>
		/// Raw stored note text. Notes and NotesHtml convert it on every read.
		/// </summary>
		[DataSource(DBTableName.t_operation, "notes")]
		internal string _Notes { get; set; }

		[Description("Notes in plain text format (i.e. without formatting).")]
		public string Notes
		{
			get { return Repository.GetFormatFromField(EAFieldFormat.TXT, this._Notes); }
		}

		[Description("Notes in HTML format.")]
		public string NotesHtml
		{
			get { return Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes); }
		}

		[Description("A flag indicating if the operation is abstract (1) or not (0).")]
		[DataSource(DBTableName.t_operation, "abstract")]
		public bool Abstract { get; internal set; }

		[Description("Some further explanatory behavior notes (for example, pseudocode).")]
		[DataSource(DBTableName.t_operation, "behaviour")]
		public string Behavior { get; internal set; }

		[Description("The Classifier ID that applies to the ReturnType.")]
		[DataSource(DBTableName.t_operation, "classifier")]
		public string ClassifierID { get; internal set; }

		[Description("An optional field to hold the operation code (used for the Initial Code field).")]
		[DataSource(DBTableName.t_operation, "code")]
		public string Code { get; internal set; }

		[Description("Indicates the concurrency type of the method.")]
		[DataSource(DBTableName.t_operation, "concurrency")]
		public string Concurrency { get; internal set; }

		[Description("A flag indicating that the operation is Const.")]
		[DataSource(DBTableName.t_operation, "const")]
		public bool IsConst { get; internal set; }

		[Description("A flag to indicate if the operation is Leaf (cannot be overridden).")]
		[DataSource(DBTableName.t_operation, "isleaf")]
		public bool IsLeaf { get; internal set; }

		[Description("A flag indicating that the operation is defined as Pure in C++.")]
		[DataSource(DBTableName.t_operation, "pure")]
		public bool IsPure { get; internal set; }

		[Description("A flag to indicate if the operation is a query (that is, does not alter Class variables).")]
		[DataSource(DBTableName.t_operation, "isquery")]
		public bool IsQuery { get; internal set; }

		[Description("A flag to indicate if the operation is Root.")]
		[DataSource(DBTableName.t_operation, "isroot")]
		public bool IsRoot { get; internal set; }

		[Description("A flag to indicate a static operation.")]
		[DataSource(DBTableName.t_operation, "isstatic")]
		public bool IsStatic { get; internal set; }

		[Description("A flag indicating a Synchronized operation call.")]
		[DataSource(DBTableName.t_operation, "synchronized")]
		public bool IsSynchronized { get; internal set; }

		[Description("A flag to indicate that the return value is an array.")]
		[DataSource(DBTableName.t_operation, "returnarray")]
		public bool ReturnIsArray { get; internal set; }

		[Description("The return type for the operation; this can be a primitive data type or a Class or Interface type.")]
		[DataSource(DBTableName.t_operation, "type")]
		public string ReturnType { get; internal set; }

		[Description("Some flags as applied to operations in State elements.")]
		[DataSource(DBTableName.t_operation, "stateflags")]
		public string StateFlags { get; internal set; }

		[Description("The operation stereotype.")]
		[DataSource(DBTableName.t_operation, "stereotype")]
		public string Stereotype { get; internal set; }

		[Description("The operation scope - Public, Protected, Private or Package.")]
		[DataSource(DBTableName.t_operation, "scope")]
		public string Visibility { get; internal set; }

		[Description("List of parameters defined for the operation.")]
		public IReadOnlyList<EAParameter> Parameters { get { if (_Parameters == null) { _Parameters = GetParameters(); } return _Parameters.AsReadOnly(); } }

		[Description("List of constraints defined for the operation.")]
		public IReadOnlyList<EAConstraint> Constraints { get { if (_Constraints == null) { _Constraints = GetConstraints(); } return _Constraints.AsReadOnly(); } }

		[Description("List of tags defined for the operation.")]
		public IReadOnlyList<EATag> Tags { get { if (_Tags == null) { _Tags = GetTags(); } return _Tags.AsReadOnly(); } }
	
		#endregion

		#region "Object life cycle"

		/// <summary>
		/// The only constructor takes the owning element as parent.
		/// </summary>
		internal EAOperation(EAElement parent) : base(parent) { }

		#endregion

		#region "Object absolute members"

		/// <summary>
		/// Parameters of this operation in stored pos order, with name as tie-breaker. int.Parse
		/// throws if ID is not numeric.
		/// </summary>
		private List<EAParameter> GetParameters()
		{
			var list = new List<EAParameter>();
			if (Repository.DBHashTable.OperationsHavingParameter.Contains(int.Parse(this.ID)))
			{
				foreach (EAParameter item in Repository.GetItems(typeof(EAParameter), this, "WHERE operationid=" + this.ID, "ORDER BY pos,name", true))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Two independent checks fill one list: all preconditions sorted by their text, then all
		/// postconditions. For example, two preconditions and one postcondition give indices 0–1
		/// for the preconditions and 2 for the postcondition. An ID in neither set gives an empty
		/// list.
		/// </summary>
		private List<EAConstraint> GetConstraints()
		{
			// this is to collect Pre and Post conditions
			var list = new List<EAConstraint>();
			if (Repository.DBHashTable.OperationsHavingPreConstraint.Contains(int.Parse(this.ID)))
			{
				foreach (EAOperationPreConstraint item in Repository.GetItems(typeof(EAOperationPreConstraint), this, "WHERE operationid=" + this.ID, "ORDER BY precondition", true))
				{
					list.Add(new EAConstraint(item));
				}
			}
			if (Repository.DBHashTable.OperationsHavingPostConstraint.Contains(int.Parse(this.ID)))
			{
				foreach (EAOperationPostConstraint item in Repository.GetItems(typeof(EAOperationPostConstraint), this, "WHERE operationid=" + this.ID, "ORDER BY postcondition", true))
				{
					list.Add(new EAConstraint(item));
				}
			}
			return list;
		}

		/// <summary>
		/// Operation tags are matched on the elementid column, unlike the object_id filter used for
		/// element tags. They are ordered by property and wrapped as EATag.
		/// </summary>
		private List<EATag> GetTags()
		{
			var list = new List<EATag>();
			if (Repository.DBHashTable.OperationsHavingTag.Contains(int.Parse(this.ID)))
			{
				foreach (EAOperationTag item in Repository.GetItems(typeof(EAOperationTag), this, "WHERE elementid=" + this.ID, "ORDER BY property", true))
				{
					list.Add(new EATag(item));
				}
			}
			return list;
		}
		#endregion
	}
}
