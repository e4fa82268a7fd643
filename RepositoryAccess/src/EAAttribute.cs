using System;
using System.Collections.Generic;

namespace RepositoryAccess
{
    /// <summary>
    /// Wrapper for the element attribute.
    /// </summary>
    public class EAAttribute : RepositoryItem
    {
        /// <summary>
        /// List of constraint regarding the attribute.
        /// </summary>
        private List<EAConstraint> _Constraints;

        /// <summary>
        /// List of tags regarding the attribute.
        /// </summary>
        private List<EATag> _Tags;

        /// <summary>
        /// Attribute ID.
        /// </summary>
        [Description("Attribute ID.")]
        [DataSource(DBTableName.t_attribute, "id", true)]
        public String ID { get; internal set; }

        /// <summary>
        /// Parent item ID.
        /// </summary>
        [Description("Returns the ElementID of the element that this attribute is a part of.")]
        [DataSource(DBTableName.t_attribute, "object_id")]
        public String ParentID { get; internal set; }

        /// <summary>
        /// Attribute GUID.
        /// </summary>
        [Description("Attribute GUID.")]
        [DataSource(DBTableName.t_attribute, "ea_guid")]
        public String GUID { get; internal set; }

        /// <summary>
        /// Item name.
        /// </summary>
        [Description("The name of the attribute.")]
        [DataSource(DBTableName.t_attribute, "name")]
        public String Name { get; internal set; }

        /// <summary>
        /// Item notes.
        /// </summary>
        [DataSource(DBTableName.t_attribute, "notes")]
        internal String _Notes { get; set; }

        /// <summary>
        /// Item notes (text).
        /// </summary>
        [Description("Notes in plain text format (i.e. without formatting).")]
        public String Notes
        {
            get
            {
                // The raw notes are stored in one field and converted on every read, so TXT and
                // HTML are never cached.
                return this.Repository.GetFormatFromField(EAFieldFormat.TXT, _Notes);
            } // ...get (Notes)
        } // ...Notes (property)

        /// <summary>
        /// Item notes (html).
        /// </summary>
        [Description("Notes in HTML format.")]
        public String NotesHtml
        {
            get
            {
                return this.Repository.GetFormatFromField(EAFieldFormat.HTML, this._Notes);
            } // ...get (Notes)
        } // ...NotesHtml (property)

        /// <summary>
        /// Default value.
        /// </summary>
        [Description("The initial value assigned to this attribute.")]
        [DataSource(DBTableName.t_attribute, "default")]
        public String Default { get; internal set; }

        /// <summary>
        /// Precision value.
        /// </summary>
        [Description("The precision value.")]
        [DataSource(DBTableName.t_attribute, "precision")]
        public String Precision { get; internal set; }

        /// <summary>
        /// Visibility flag.
        /// </summary>
        [Description("Identifies the scope of the attribute - Private, Protected, Public or Package.")]
        [DataSource(DBTableName.t_attribute, "scope")]
        public String Visibility { get; internal set; }

        /// <summary>
        /// Stereotype value.
        /// </summary>
        [Description("The stereotype for the attribute.")]
        [DataSource(DBTableName.t_attribute, "stereotype")]
        public String Stereotype { get; internal set; }

        /// <summary>
        /// Containment value.
        /// </summary>
        [Description("The type of containment - Not Specified, By Reference or By Value.")]
        [DataSource(DBTableName.t_attribute, "containment")]
        public String Containment { get; internal set; }

        /// <summary>
        /// Static value.
        /// </summary>
        [Description("Indicates if the attribute is a static feature or not. If the attribute represents a database column this, when set, represents the Unique option.")]
        [DataSource(DBTableName.t_attribute, "isstatic")]
        public Boolean IsStatic { get; internal set; }

        /// <summary>
        /// Collection value.
        /// </summary>
        [Description("Indicates if the current feature is a collection or not. If the attribute represents a database column this, when set, represents a Foreign Key.")]
        [DataSource(DBTableName.t_attribute, "iscollection")]
        public Boolean IsCollection { get; internal set; }

        /// <summary>
        /// Ordered value.
        /// </summary>
        [Description("Indicates if a collection is ordered or not. If the attribute represents a database column this, when set, represents a Primary Key.")]
        [DataSource(DBTableName.t_attribute, "isordered")]
        public Boolean IsOrdered { get; internal set; }

        /// <summary>
        /// Duplicates allowed value.
        /// </summary>
        [Description("Indicates if duplicates are allowed in the collection. If the attribute represents a database column this, when set, represents the Not Null option.")]
        [DataSource(DBTableName.t_attribute, "allowduplicates")]
        public Boolean AllowDuplicates { get; internal set; }

        /// <summary>
        /// Lower bound value.
        /// </summary>
        [Description("A value for the collection lower boundary.")]
        [DataSource(DBTableName.t_attribute, "lowerbound")]
        public String LowerBound { get; internal set; }

        /// <summary>
        /// Upper bound value.
        /// </summary>
        [Description("A value for the collection upper boundary.")]
        [DataSource(DBTableName.t_attribute, "upperbound")]
        public String UpperBound { get; internal set; }

        /// <summary>
        /// Container value.
        /// </summary>
        [Description("The container type.")]
        [DataSource(DBTableName.t_attribute, "container")]
        public String Container { get; internal set; }

        /// <summary>
        /// Const value.
        /// </summary>
        [Description("A flag indicating if the attribute is Const or not.")]
        [DataSource(DBTableName.t_attribute, "const")]
        public Boolean IsConst { get; internal set; }

        /// <summary>
        /// Derived value.
        /// </summary>
        [Description("Indicates if the attribute is derived (that is, a calculated value).")]
        [DataSource(DBTableName.t_attribute, "derived")]
        public Boolean IsDerived { get; internal set; }

        /// <summary>
        /// Length value.
        /// </summary>
        [Description("The attribute length, where applicable.")]
        [DataSource(DBTableName.t_attribute, "length")]
        public String Length { get; internal set; }

        /// <summary>
        /// Scale value.
        /// </summary>
        [Description("The scale value.")]
        [DataSource(DBTableName.t_attribute, "scale")]
        public String Scale { get; internal set; }

        /// <summary>
        /// Type value.
        /// </summary>
        [Description("The attribute type (by name; also see ClassifierID).")]
        [DataSource(DBTableName.t_attribute, "type")]
        public String Type { get; internal set; }

        /// <summary>
        /// List of constraint regarding the attribute.
        /// </summary>
        [Description("List of constraints defined for the attribute.")]
        public IReadOnlyList<EAConstraint> Constraints
        {
            get
            {
                // The list is loaded on first access only and kept, so later calls do not query
                // the database again.
                if (this._Constraints == null)
                    this._Constraints = this.GetConstraints();
                return this._Constraints.AsReadOnly();
            } // ...get ...
        } // ...Constraints (property)

        /// <summary>
        /// List of tags regarding the attribute.
        /// </summary>
        [Description("List of tags defined for the attribute.")]
        public IReadOnlyList<EATag> Tags
        {
            get
            {
                // Loaded on first access, like Constraints.
                if (this._Tags == null)
                    this._Tags = this.GetTags();
                return this._Tags.AsReadOnly();
            } // ...get ...
        } // ...Tags (property)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        internal EAAttribute(EAElement parent) :
            base(parent)
        { } // ...EAAttribute(element)

        /// <summary>
        /// Gets the constraints regarding the attribute.
        /// </summary>
        /// <returns>The list of constraints.</returns>
        private List<EAConstraint> GetConstraints()
        {
            List<EAConstraint> retVal = new List<EAConstraint>();
            // The cached set lets attributes without constraints skip the query entirely; ID must
            // be a numeric string or Int32.Parse throws.
            if (this.Repository.DBHashTable.AttributesHavingConstraint.Contains(Int32.Parse(this.ID)))
            {
                // "constraint" is a reserved word on several engines, so the column name goes
                // through EscapeColumnName.
                foreach (EAAttributeConstraint attributeConstraint in this.Repository.GetItems(typeof(EAAttributeConstraint), this, "WHERE id=" + this.ID, "ORDER BY " + DBTableName.t_attributeconstraints.ToString() + "." + this.Repository.DBFunctions.EscapeColumnName(DBTableName.t_attributeconstraints, "constraint"), true))
                {
                    retVal.Add(new EAConstraint(attributeConstraint));
                } // ...foreach ...
            } // ...if (this.Repository.DBHashTable.AttributesHavingConstraint.Contains(Int32.Parse(this.ID)))
            return retVal;
        } // ...GetConstraints()

        /// <summary>
        /// Gets the tags regarding the attribute.
        /// </summary>
        /// <returns>The list of tags.</returns>
        private List<EATag> GetTags()
        {
            List<EATag> retVal = new List<EATag>();
            // Attributes with no tags return an empty list without any database access.
            if (this.Repository.DBHashTable.AttributesHavingTag.Contains(Int32.Parse(this.ID)))
            {
                foreach (EAAttributeTag attributeTag in this.Repository.GetItems(typeof(EAAttributeTag), this, "WHERE elementid=" + this.ID, "ORDER BY property", true))
                {
                    retVal.Add(new EATag(attributeTag));
                } // ...foreach ...
            }
            return retVal;
        } // ...GetTags()
    } // ...EAAttribute
}
