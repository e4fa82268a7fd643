/*
 * Gathers constraints from five different tables into one public EAConstraint shape. Each internal
 * row class maps one table's columns through DataSource attributes, and each EAConstraint
 * constructor copies from one of them and keeps the row's parent as its own. The constructors
 * differ only in how they fill Type and AdditionalInfo. Element rows put their status into
 * AdditionalInfo; operation pre and post rows get a fixed Type label and move their own type into
 * AdditionalInfo; attribute and connector rows leave AdditionalInfo empty.
 */
using System;

namespace RepositoryAccess
{
  public class EAConstraint : RepositoryItem
  {
    /// <summary>
    /// Raw notes copied from the source row; Notes and NotesHtml convert them through the
    /// repository on each read.
    /// </summary>
    private string _Notes;

    [Description("ID of the parent this constraint belongs to.")]
    public string ParentID { get; private set; }

    [Description("The constraint name.")]
    public string Name { get; private set; }

    [Description("Notes in plain text format (i.e. without formatting).")]
    public string Notes => Repository.GetFormatFromField(EAFieldFormat.TXT, this._Notes);

    [Description("Notes in HTML format.")]
    public string NotesHtml => Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes);

    [Description("Constraint type.")]
    public string Type { get; private set; }

    [Description("Contains Status in case of Element constraint and Type in case of Operation constraint. Is empty for " +
                 "Attribute constraints.")]
    public string AdditionalInfo { get; set; }

    /// <summary>
    /// The base call takes the row's Parent, so the constraint hangs under the same item the row
    /// was read for.
    /// </summary>
    internal EAConstraint(EAElementConstraint constraint) : base(constraint.Parent)
    {
      if (constraint == null) { throw new ArgumentNullException(nameof(constraint)); }
      this.ParentID = constraint.ParentID;
      this.Name = constraint.Name;
      this._Notes = constraint.Notes;
      this.Type = constraint.Type;
      this.AdditionalInfo = constraint.Status;
    }

    internal EAConstraint(EAAttributeConstraint constraint) : base(constraint.Parent)
    {
      if (constraint == null) { throw new ArgumentNullException(nameof(constraint)); }
      this.ParentID = constraint.ParentID;
      this.Name = constraint.Name;
      this._Notes = constraint.Notes;
      this.Type = constraint.Type;
      this.AdditionalInfo = "";
    }

    /// <summary>
    /// Type is fixed to "Pre-condition" here, and the row's own type column is kept in
    /// AdditionalInfo. The postcondition constructor below does the same with "Post-condition".
    /// </summary>
    internal EAConstraint(EAOperationPreConstraint constraint) : base(constraint.Parent)
    {
      if (constraint == null) { throw new ArgumentNullException(nameof(constraint)); }
      this.ParentID = constraint.ParentID;
      this.Name = constraint.Name;
      this._Notes = constraint.Notes;
      this.Type = "Pre-condition";
      this.AdditionalInfo = constraint.Type;
    }

    internal EAConstraint(EAOperationPostConstraint constraint) : base(constraint.Parent)
    {
      if (constraint == null) { throw new ArgumentNullException(nameof(constraint)); }
      this.ParentID = constraint.ParentID;
      this.Name = constraint.Name;
      this._Notes = constraint.Notes;
      this.Type = "Post-condition";
      this.AdditionalInfo = constraint.Type;
    }

    internal EAConstraint(EAConnectorConstraint constraint) : base(constraint.Parent)
    {
      if (constraint == null) { throw new ArgumentNullException(nameof(constraint)); }
      this.ParentID = constraint.ParentID;
      this.Name = constraint.Name;
      this._Notes = constraint.Notes;
      this.Type = constraint.Type;
      this.AdditionalInfo = "";
    }
  }

  /// <summary>
  /// Row of t_objectconstraint, keyed to its element by object_id; of the five row types, it is the
  /// only one with a status column.
  /// </summary>
  internal class EAElementConstraint : RepositoryItem
  {
    [DataSource(DBTableName.t_objectconstraint, "object_id")]
    internal string ParentID { get; set; }

    [DataSource(DBTableName.t_objectconstraint, "constraint")]
    internal string Name { get; set; }

    [DataSource(DBTableName.t_objectconstraint, "notes")]
    internal string Notes { get; set; }

    [DataSource(DBTableName.t_objectconstraint, "constrainttype")]
    internal string Type { get; set; }

    [DataSource(DBTableName.t_objectconstraint, "status")]
    internal string Status { get; set; }

    internal EAElementConstraint(EAElement parent) : base(parent) {}
  }

  /// <summary>
  /// Row of t_attributeconstraints, keyed to its attribute by the id column.
  /// </summary>
  internal class EAAttributeConstraint : RepositoryItem
  {
    [DataSource(DBTableName.t_attributeconstraints, "id")]
    internal string ParentID { get; set; }

    [DataSource(DBTableName.t_attributeconstraints, "constraint")]
    internal string Name { get; set; }

    [DataSource(DBTableName.t_attributeconstraints, "notes")]
    internal string Notes { get; set; }

    [DataSource(DBTableName.t_attributeconstraints, "type")]
    internal string Type { get; set; }

    internal EAAttributeConstraint(EAAttribute parent) : base(parent) {}
  }

  /// <summary>
  /// Row of t_operationpres; the constraint text comes from the precondition column and the parent
  /// key from operationid.
  /// </summary>
  internal class EAOperationPreConstraint : RepositoryItem
  {
    [DataSource(DBTableName.t_operationpres, "operationid")]
    internal string ParentID { get; set; }

    [DataSource(DBTableName.t_operationpres, "precondition")]
    internal string Name { get; set; }

    [DataSource(DBTableName.t_operationpres, "notes")]
    internal string Notes { get; set; }

    [DataSource(DBTableName.t_operationpres, "type")]
    internal string Type { get; set; }

    internal EAOperationPreConstraint(EAOperation parent) : base(parent) {}
  }

  /// <summary>
  /// Row of t_operationposts; the constraint text comes from the postcondition column and the
  /// parent key from operationid.
  /// </summary>
  internal class EAOperationPostConstraint : RepositoryItem
  {
    [DataSource(DBTableName.t_operationposts, "operationid")]
    internal string ParentID { get; set; }

    [DataSource(DBTableName.t_operationposts, "postcondition")]
    internal string Name { get; set; }

    [DataSource(DBTableName.t_operationposts, "notes")]
    internal string Notes { get; set; }

    [DataSource(DBTableName.t_operationposts, "type")]
    internal string Type { get; set; }

    internal EAOperationPostConstraint(EAOperation parent) : base(parent) {}
  }

  /// <summary>
  /// Row of t_connectorconstraint; EAConnector.GetConstraints loads these and wraps each one in
  /// EAConstraint.
  /// </summary>
  internal class EAConnectorConstraint : RepositoryItem
  {
    [DataSource(DBTableName.t_connectorconstraint, "connectorid")]
    internal string ParentID { get; set; }

    [DataSource(DBTableName.t_connectorconstraint, "constraint")]
    internal string Name { get; set; }

    [DataSource(DBTableName.t_connectorconstraint, "notes")]
    internal string Notes { get; set; }

    [DataSource(DBTableName.t_connectorconstraint, "constrainttype")]
    internal string Type { get; set; }

    internal EAConnectorConstraint(EAConnector parent) : base(parent) {}
  }
}
