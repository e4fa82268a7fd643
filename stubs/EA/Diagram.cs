// Stand-in for the modelling tool's automation interface (Interop.EA, EA.Diagram). The tool's
// renderer is not rebuilt: a saved image is a blank placeholder of the diagram's stored size.
using System;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Imaging;

namespace EA
{
    public class Diagram
    {
        private readonly Repository Repository;
        private readonly int DiagramID;

        internal Diagram(Repository repository, int diagramID)
        {
            Repository = repository;
            DiagramID = diagramID;
        }

        /// <summary>
        /// Writes a blank PNG of the diagram's stored cx by cy to the file; false for no such
        /// diagram.
        /// </summary>
        public bool SaveImagePage(int x, int y, int sizeX, int sizeY, string filename, int flags)
        {
            int cx, cy;
            using (OdbcCommand command = new OdbcCommand("SELECT cx, cy FROM t_diagram WHERE diagram_id=?", Repository.Open()))
            {
                command.Parameters.AddWithValue("diagram_id", DiagramID);
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read()) { return false; }
                    cx = Convert.ToInt32(reader.GetValue(0));
                    cy = Convert.ToInt32(reader.GetValue(1));
                }
            }
            using (Bitmap image = new Bitmap(cx, cy))
            {
                image.Save(filename, ImageFormat.Png);
            }
            return true;
        }
    }
}
