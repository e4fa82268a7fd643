/*
 * Gives one public shape to the four tag row types, which read the same six columns from different
 * tables. Each constructor copies the row's fields and attaches the new tag to the row's parent,
 * so Parent is the owning element, attribute, operation or connector, and Repository comes from
 * that owner.
 */
using System;

namespace RepositoryAccess
{
    /// <summary>
    /// This class is a common representation of the several EA tag classes.
    /// </summary>
    public class EATag : RepositoryItem
    {
        [Description("ID of the parent this tag belongs to.")]
        public string ParentID { get; private set; }

        [Description("The name of the tag.")]
        public string Name { get; private set; }

        /// <summary>
        /// Raw notes text; Notes and NotesHtml run it through the repository's format conversion on
        /// each read.
        /// </summary>
        private string _Notes;

        [Description("Notes in plain text format (i.e. without formatting).")]
        public string Notes
        {
            get { return Repository.GetFormatFromField(EAFieldFormat.TXT, _Notes); }
        }

        [Description("Notes in HTML format.")]
        public string NotesHtml
        {
            get { return Repository.GetFormatFromField(EAFieldFormat.HTML, _Notes); }
        }

        [Description("The value assigned to this tag.")]
        public string Value { get; private set; }

        [Description("Tag GUID.")]
        public string GUID { get; private set; }
        
        /// <summary>
        /// The other three constructors copy the same fields in the same way, so a field added to
        /// the row types has to be copied in all four.
        /// </summary>
        internal EATag(EAElementTag tag) : base(tag.Parent)
        {
            if (tag == null) { throw new ArgumentNullException("tag"); }
            ParentID = tag.ParentID;
            Name = tag.Name;
            _Notes = tag.Notes;
            Value = tag.Value;
            GUID = tag.GUID;
        }

        internal EATag(EAAttributeTag tag) : base(tag.Parent)
        {
            if (tag == null) { throw new ArgumentNullException("tag"); }
            ParentID = tag.ParentID;
            Name = tag.Name;
            _Notes = tag.Notes;
            Value = tag.Value;
            GUID = tag.GUID;
        }

        internal EATag(EAOperationTag tag) : base(tag.Parent)
        {
            if (tag == null) { throw new ArgumentNullException("tag"); }
            ParentID = tag.ParentID;
            Name = tag.Name;
            _Notes = tag.Notes;
            Value = tag.Value;
            GUID = tag.GUID;
        }

        internal EATag(EAConnectorTag tag) : base(tag.Parent)
        {
            if (tag == null) { throw new ArgumentNullException("tag"); }
            ParentID = tag.ParentID;
            Name = tag.Name;
            _Notes = tag.Notes;
            Value = tag.Value;
            GUID = tag.GUID;
        }
    }
}
