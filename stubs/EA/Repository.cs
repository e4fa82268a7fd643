// Stand-in for the modelling tool's automation interface (Interop.EA, EA.Repository). The tool is
// a host that can't be had here, so this class has only the members that the project calls; it
// hands the database work on to System.Data.Odbc and opens a repository by its ODBC connection
// string. Its renderer is not rebuilt either (see Diagram.SaveImagePage).
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace EA
{
    public class Repository
    {
        private OdbcConnection Connection;

        /// <summary>
        /// The ODBC connection string of the open repository, "" while nothing is open.
        /// </summary>
        public string ConnectionString { get { return Connection == null ? "" : Connection.ConnectionString; } }

        /// <summary>
        /// The stand-in's own build number.
        /// </summary>
        public int LibraryVersion { get { return typeof(Repository).Assembly.GetName().Version.Build; } }

        /// <summary>
        /// The models (packages with parent_id 0, by tpos and name); throws while no model is open.
        /// </summary>
        public List<Package> Models
        {
            get
            {
                List<Package> models = new List<Package>();
                using (OdbcCommand command = new OdbcCommand("SELECT ea_guid FROM t_package WHERE parent_id=0 ORDER BY tpos,name", Open()))
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) { models.Add(new Package(reader.GetValue(0).ToString())); }
                }
                return models;
            }
        }

        /// <summary>
        /// Opens the repository named by an ODBC connection string; false when that fails.
        /// </summary>
        public bool OpenFile(string filePath)
        {
            CloseFile();
            try
            {
                Connection = new OdbcConnection(filePath);
                Connection.Open();
                return true;
            }
            catch (Exception)
            {
                CloseFile();
                return false;
            }
        }

        public void CloseFile()
        {
            if (Connection != null) { Connection.Dispose(); }
            Connection = null;
        }

        public void Exit()
        {
            CloseFile();
        }

        /// <summary>
        /// "" while nothing is open, else the engine name (POSTGRES for the PostgreSQL driver).
        /// </summary>
        public string RepositoryType()
        {
            if (Connection == null) { return ""; }
            return Connection.Driver.ToLower().StartsWith("psqlodbc") ? "POSTGRES" : "UNKNOWN";
        }

        /// <summary>
        /// There is no project browser, so the first model stands as the selected package; null
        /// when there is none.
        /// </summary>
        public Package GetTreeSelectedPackage()
        {
            List<Package> models = Models;
            return models.Count > 0 ? models[0] : null;
        }

        public Diagram GetDiagramByID(int diagramID)
        {
            return new Diagram(this, diagramID);
        }

        /// <summary>
        /// Gives the rows as EADATA XML: every column of every row, binary as Base64, null as empty.
        /// </summary>
        public string SQLQuery(string sql)
        {
            StringBuilder result = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(result, new XmlWriterSettings { OmitXmlDeclaration = true }))
            using (OdbcCommand command = new OdbcCommand(sql, Open()))
            using (OdbcDataReader reader = command.ExecuteReader())
            {
                writer.WriteStartElement("EADATA");
                writer.WriteStartElement("Dataset_0");
                writer.WriteStartElement("Data");
                while (reader.Read())
                {
                    writer.WriteStartElement("Row");
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        writer.WriteElementString(XmlConvert.EncodeLocalName(reader.GetName(i)),
                            value is byte[] ? Convert.ToBase64String((byte[])value) : Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndDocument();
            }
            return result.ToString();
        }

        /// <summary>
        /// Runs a statement that gives no rows.
        /// </summary>
        public void Execute(string sql)
        {
            using (OdbcCommand command = new OdbcCommand(sql, Open()))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// "TXT" gives the text without its formatting tags, with entities decoded.
        /// </summary>
        public string GetFormatFromField(string format, string text)
        {
            if (format != "TXT") { throw new NotSupportedException("Format \"" + format + "\" is not supported."); }
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
        }

        internal OdbcConnection Open()
        {
            if (Connection == null) { throw new InvalidOperationException("No repository is open."); }
            return Connection;
        }
    }
}
