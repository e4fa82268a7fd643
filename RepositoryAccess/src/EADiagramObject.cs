/*
 * Holds one element's placement on a diagram, read from the diagram-object table: the diagram ID
 * and four edge coordinates, all kept as strings. Left and Right are returned as stored. Top and
 * Bottom are parsed as integers and returned with the sign flipped. The type inherits every
 * element field and is built with a diagram as its parent.
 */
using System;
using log4net;

namespace RepositoryAccess
{
    // Class representing an EA diagramobject.
    public class EADiagramObject : EAElement
    {
        #region "Member Variables"

        private string _Left;
        private string _Top;
        private string _Right;
        private string _Bottom;

        #endregion

        #region "Public Properties"

        [Description("The ID of the associated diagram where the element is displayed.")]
        [DataSource(DBTableName.t_diagramobjects, "diagram_id")]
        public string DiagramID { get; internal set; }

        [Description("The left edge position of the diagram object in the image.")]
        [DataSource(DBTableName.t_diagramobjects, "rectleft")]
        public string Left { get { return _Left; } internal set { _Left = value; } }

        [Description("The top edge position of the diagram object in the image.")]
        [DataSource(DBTableName.t_diagramobjects, "recttop")]
        public string Top
        {
            // Parses the stored value and negates it, so a stored "-150" reads as "150" and "40"
            // reads as "-40". A null or non-integer value makes int.Parse throw when the property
            // is read.
            get { return ((int.Parse(_Top) * -1).ToString()); }
            internal set { _Top = value; }
        }

        [Description("The right edge position of the diagram object in the image.")]
        [DataSource(DBTableName.t_diagramobjects, "rectright")]
        public string Right { get { return (_Right); } internal set { _Right = value; } }

        [Description("The bottom edge position of the diagram object in the image.")]
        [DataSource(DBTableName.t_diagramobjects, "rectbottom")]
        public string Bottom
        {
            // Same sign flip as Top: a stored "-300" reads as "300".
            get { return ((int.Parse(_Bottom) * -1).ToString()); }
            internal set { _Bottom = value; }
        }

        #endregion

        #region "Object life cycle"

        internal EADiagramObject(EADiagram parent) : base(parent) { }

        #endregion
    }
}
