/*
 * Presents one end of a connector as an element that also carries that end's connector properties.
 * Each end object holds the whole t_connector record, with both source and dest columns, alongside
 * the element fields inherited from EAElement. The public getters pick a side by comparing the
 * end's own element ID with the connector's start_object_id: a match reads the source columns and
 * anything else reads the dest columns. A self-connector's ends share one row, so the cloned
 * second end carries a flag that forces the dest side. Flags held in the style strings are parsed
 * out with small regular expressions.
 */
using System.Text.RegularExpressions;

namespace RepositoryAccess
{
  /// <summary>
  /// Example: for a connector from element 3 to element 9, the end with ID 3 reads sourcecard and
  /// the end with ID 9 reads destcard. For a self-connector on element 5, the first end reads
  /// source values and its flagged clone reads dest values, though both have ID 5.
  /// </summary>
  public class EAConnectorEnd : EAElement
  {
    /// <summary>
    /// Every public property from here through EndVisibility uses the same side test; only
    /// EndVisibility adds a default.
    /// </summary>
    [Description("The type of Aggregation as it applies to the connector end; valid values are: 0 = None, 1 = Shared, " +
                 "2 = Composite.")]
    public string Aggregation
    {
      get
      {
        // An end counts as the source when its element ID equals the connector's start_object_id,
        // except a self-connector's second end; any other end reads the target columns.
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceAggregation;
        return this.DestAggregation;
      }
    }

    [Description("For multiplicities greater than 1, indicates that duplicate entries are possible.")]
    public string AllowDuplicates
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceAllowDuplicates;
        return this.DestAllowDuplicates;
      }
    }

    [Description("Indicates that the value of the particular connector end is derived.")]
    public string Derived
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceDerived;
        return this.DestDerived;
      }
    }

    [Description("Indicates the value of the role derived from the union of all roles that subset this.")]
    public string DerivedUnion
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceDerivedUnion;
        return this.DestDerivedUnion;
      }
    }

    [Description("Indicates whether the role of an association is navigable from the opposite classifier - " +
                 "Navigable, Non-Navigable or Unspecified.")]
    public string Navigability
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceNavigability;
        return this.DestNavigability;
      }
    }

    [Description("Indicates that the Association end corresponds to an attribute on the opposite end of the " +
                 "Association.")]
    public string Owned
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceOwned;
        return this.DestOwned;
      }
    }

    [Description("The cardinality associated with the particular connector end.")]
    public string Cardinality
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceCardinality;
        return this.DestCardinality;
      }
    }

    [Description("A constraint that can be applied to the particular connector end.")]
    public string Constraint
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceConstraint;
        return this.DestConstraint;
      }
    }

    [Description("The containment type applied to the particular connector end.")]
    public string Containment
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceContainment;
        return this.DestContainment;
      }
    }

    [Description("Flag indicating whether the particular end is changeable or not - frozen, addOnly or none.")]
    public string IsChangeable
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceIsChangeable;
        return this.DestIsChangeable;
      }
    }

    /// <summary>
    /// Unlike Navigability, this is a boolean column read directly rather than parsed from a style
    /// string.
    /// </summary>
    [Description("A flag indicating that the particular connector end is navigable from the other end.")]
    public bool IsNavigable
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceIsNavigable;
        return this.DestIsNavigable;
      }
    }

    [Description("Ordering for the particular connector end.")]
    public string Ordering
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceOrdering;
        return this.DestOrdering;
      }
    }

    [Description("A qualifier that can apply to the particular connector end.")]
    public string Qualifier
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceQualifier;
        return this.DestQualifier;
      }
    }

    [Description("The particular connector end role.")]
    public string Role
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceRole;
        return this.DestRole;
      }
    }

    [Description("Notes associated with the role of the particular connector end.")]
    public string RoleNote
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceRoleNote;
        return this.DestRoleNote;
      }
    }

    [Description("The role type applied to the particular end of the connector.")]
    public string RoleType
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceRoleType;
        return this.DestRoleType;
      }
    }

    [Description("Gets the stereotype for the particular connector end.")]
    public string EndStereotype
    {
      get
      {
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) return this.SourceStereotype;
        return this.DestStereotype;
      }
    }

    [Description("The Scope associated with the particular connector end - Public, " +
                 "Private, Protected or Package.")]
    public string EndVisibility
    {
      get
      {
        // An empty access column reads as "Public", so an end whose sourceaccess is "" reports
        // Public while "Private" passes through unchanged. A null value is returned as is, since
        // it does not equal the empty string.
        string visibility;
        if (this.SourceID == this.ID && !this.IsSelfConnectorTarget) { visibility = this.SourceVisibility; }
        else { visibility = this.DestVisibility; }
        if (visibility == "") return "Public";
        return visibility;
      }
    }



    /// <summary>
    /// Set on the second end of a connector from an element to itself, whose one object row stands
    /// for both ends.
    /// </summary>
    internal bool IsSelfConnectorTarget { get; private set; }

    /// <summary>
    /// Makes the second end of a self-connector from the first. MemberwiseClone copies every field
    /// shallowly, so both ends share the same values and referenced objects. Only the flag differs,
    /// and it alone sends the clone's getters to the dest columns, because the clone's ID still
    /// equals SourceID.
    /// </summary>
    internal EAConnectorEnd AsSelfConnectorTarget()
    {
      EAConnectorEnd end = (EAConnectorEnd)this.MemberwiseClone();
      end.IsSelfConnectorTarget = true;
      return end;
    }

    // Database values

    [DataSource(DBTableName.t_connector, "start_object_id", uniqueKey: true)]
    internal string SourceID { get; set; }

    /// <summary>
    /// Raw source-side columns follow; the public getters above read them whenever this end is the
    /// source.
    /// </summary>
    [DataSource(DBTableName.t_connector, "sourceisaggregate")]
    internal string SourceAggregation { get; set; }

    /// <summary>
    /// Semicolon-separated key=value text from which AllowDuplicates, Derived, Union, Navigable and
    /// Owned are parsed by the properties below.
    /// </summary>
    [DataSource(DBTableName.t_connector, "sourcestyle")]
    internal string SourceStyle { get; set; }

    internal string SourceAllowDuplicates
    {
      get
      {
        // The key must sit at the start or right after a semicolon, so "Owned=0;AllowDuplicates=1"
        // yields "1" while a longer key that merely ends in AllowDuplicates does not match. The
        // value goes through StringToBool and comes back as "True" or "False"; with no entry the
        // result is "False".
        Match m = new Regex("(?:^|;)AllowDuplicates=(.*?)(?:;|$)").Match(this.SourceStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string SourceDerived
    {
      get
      {
        Match m = new Regex("(?:^|;)Derived=(.*?)(?:;|$)").Match(this.SourceStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string SourceDerivedUnion
    {
      get
      {
        // Union= is matched only as a whole key: in "DerivedUnion=1" neither the start nor a
        // semicolon comes right before Union, so that entry is not taken.
        Match m = new Regex("(?:^|;)Union=(.*?)(?:;|$)").Match(this.SourceStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string SourceNavigability
    {
      get
      {
        // Unlike the boolean flags, navigability is returned as its raw text, and as an empty
        // string when the key is absent.
        Match m = new Regex("(?:^|;)Navigable=(.*?)(?:;|$)").Match(this.SourceStyle);
        if (m.Success) { return m.Groups[1].Value; }
        return "";
      }
    }

    internal string SourceOwned
    {
      get
      {
        Match m = new Regex("(?:^|;)Owned=(.*?)(?:;|$)").Match(this.SourceStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    [DataSource(DBTableName.t_connector, "sourcecard")]
    internal string SourceCardinality { get; set; }

    [DataSource(DBTableName.t_connector, "sourceconstraint")]
    internal string SourceConstraint { get; set; }

    [DataSource(DBTableName.t_connector, "sourcecontainment")]
    internal string SourceContainment { get; set; }

    [DataSource(DBTableName.t_connector, "sourcechangeable")]
    internal string SourceIsChangeable { get; set; }

    [DataSource(DBTableName.t_connector, "sourceisnavigable")]
    internal bool SourceIsNavigable { get; set; }

    [DataSource(DBTableName.t_connector, "sourceisordered")]
    internal string SourceOrdering { get; set; }

    [DataSource(DBTableName.t_connector, "sourcequalifier")]
    internal string SourceQualifier { get; set; }

    [DataSource(DBTableName.t_connector, "sourcerole")]
    internal string SourceRole { get; set; }

    [DataSource(DBTableName.t_connector, "sourcerolenote")]
    internal string SourceRoleNote { get; set; }

    [DataSource(DBTableName.t_connector, "sourceroletype")]
    internal string SourceRoleType { get; set; }

    [DataSource(DBTableName.t_connector, "sourcestereotype")]
    internal string SourceStereotype { get; set; }

    /// <summary>
    /// Raw access text; EndVisibility substitutes Public when it is empty.
    /// </summary>
    [DataSource(DBTableName.t_connector, "sourceaccess")]
    internal string SourceVisibility { get; set; }

    /// <summary>
    /// The dest-side columns mirror the source block one for one. Every public getter falls back to
    /// them when this end is not the source or is a self-connector's flagged clone.
    /// </summary>
    [DataSource(DBTableName.t_connector, "end_object_id", uniqueKey: true)]
    internal string DestID { get; set; }

    [DataSource(DBTableName.t_connector, "destisaggregate")]
    internal string DestAggregation { get; set; }
    
    /// <summary>
    /// Parsed by the Dest properties below with the same keys, patterns and defaults as
    /// SourceStyle.
    /// </summary>
    [DataSource(DBTableName.t_connector, "deststyle")]
    internal string DestStyle { get; set; }

    internal string DestAllowDuplicates
    {
      get
      {
        Match m = new Regex("(?:^|;)AllowDuplicates=(.*?)(?:;|$)").Match(this.DestStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string DestDerived
    {
      get
      {
        Match m = new Regex("(?:^|;)Derived=(.*?)(?:;|$)").Match(this.DestStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string DestDerivedUnion
    {
      get
      {
        Match m = new Regex("(?:^|;)Union=(.*?)(?:;|$)").Match(this.DestStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    internal string DestNavigability
    {
      get
      {
        Match m = new Regex("(?:^|;)Navigable=(.*?)(?:;|$)").Match(this.DestStyle);
        if (m.Success) { return m.Groups[1].Value; }
        return "";
      }
    }

    internal string DestOwned
    {
      get
      {
        Match m = new Regex("(?:^|;)Owned=(.*?)(?:;|$)").Match(this.DestStyle);
        if (m.Success) { return EARepository.StringToBool(m.Groups[1].Value).ToString(); }
        return false.ToString();
      }
    }

    [DataSource(DBTableName.t_connector, "destcard")]
    internal string DestCardinality { get; set; }

    [DataSource(DBTableName.t_connector, "destconstraint")]
    internal string DestConstraint { get; set; }

    [DataSource(DBTableName.t_connector, "destcontainment")]
    internal string DestContainment { get; set; }

    [DataSource(DBTableName.t_connector, "destchangeable")]
    internal string DestIsChangeable { get; set; }

    [DataSource(DBTableName.t_connector, "destisnavigable")]
    internal bool DestIsNavigable { get; set; }

    [DataSource(DBTableName.t_connector, "destisordered")]
    internal string DestOrdering { get; set; }

    [DataSource(DBTableName.t_connector, "destqualifier")]
    internal string DestQualifier { get; set; }

    [DataSource(DBTableName.t_connector, "destrole")]
    internal string DestRole { get; set; }

    [DataSource(DBTableName.t_connector, "destrolenote")]
    internal string DestRoleNote { get; set; }

    [DataSource(DBTableName.t_connector, "destroletype")]
    internal string DestRoleType { get; set; }

    [DataSource(DBTableName.t_connector, "deststereotype")]
    internal string DestStereotype { get; set; }

    [DataSource(DBTableName.t_connector, "destaccess")]
    internal string DestVisibility { get; set; }

    /// <summary>
    /// The parent is the connector whose t_connector row this end shares.
    /// </summary>
    internal EAConnectorEnd(EAConnector parent) : base(parent) { }
  }
}
