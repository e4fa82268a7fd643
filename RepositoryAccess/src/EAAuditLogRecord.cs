using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.IO.Compression;
using System.Xml;

namespace RepositoryAccess
{
    /// <summary>
    /// A wrapper for the audit log record.
    /// </summary>
    public class EAAuditLogRecord : RepositoryItem
    {
        /// <summary>
        /// Affected rows (i.e. repository items).
        /// </summary>
        private List<EAAuditLogRecordAffectedRow> _AffectedRows;

        /// <summary>
        /// Values that may occur in the Style property.
        /// </summary>
        public enum StyleValue
        {
            INSERT = 0, // Naming of this enum follows Microsoft programming style guidelines.
            UPDATE = 1,
            DELETE = 2,
            XMI = 3
        }

        /// <summary>
        /// Primary key of the audit record. The (string) key follows L<AutoIncrementNumber> naming convention where bigger (numerical) values
        /// represent newer records.
        /// </summary>
        [Description("Primary key of the audit record. The (string) key follows L<AutoIncrementNumber> naming convention where bigger (numerical) values represent newer records.")]
        [DataSource(DBTableName.t_snapshot, "snapshotid", true)]
        public String SnapshotID { get; internal set; }

        /// <summary>
        /// This property is probably meant for search operation. Known value is LOG.
        /// </summary>
        [Description("This property is probably meant for search operation. Known value is LOG.")]
        [DataSource(DBTableName.t_snapshot, "seriesid")]
        public String SeriesID { get; internal set; }

        /// <summary>
        /// Timestamp. The last three digits represent the fraction of the day. The rest of the digits represent days
        /// since 30.12.1899.
        /// </summary>
        [Description("Timestamp. The last three digits represent the fraction of the day. The rest of the digits represent days since 30.12.1899.")]
        [DataSource(DBTableName.t_snapshot, "position")]
        public String Position { get; internal set; }

        /// <summary>
        /// This property holds the table name (t_package, t_object), where the changed repository item is located.
        /// </summary>
        [Description("This property holds the table name (t_package, t_object), where the changed repository item is located.")]
        [DataSource(DBTableName.t_snapshot, "snapshotname")]
        public String SnapshotName { get; internal set; }

        /// <summary>
        /// This property seems to contain some general information about the modification. The value depends
        /// on the ``SnapshotName``. Typically the GUID is followed by the Name (may not be present if
        /// its empty), ObjectType (Package, Class, Connector ...) and other information (e.g. related to connected
        /// elements).
        /// </summary>
        [Description("This property seems to contain some general information about the modification. The value depends on the ``SnapshotName``. Typically the GUID is followed by the Name (may not be present if its empty), ObjectType (Package, Class, Connector ...) and other information (e.g. related to connected elements).")]
        [DataSource(DBTableName.t_snapshot, "notes")]
        public String Notes { get; internal set; }

        /// <summary>
        /// Type of modification operation. May contain following values: INSERT, UPDATE, DELETE or XMI. The XMI
        /// seems to indicate insertion of data via XMI file, in this case the BinContent2 has a Type attribute containing
        /// the value INSERT.
        /// </summary>
        [Description("Type of modification operation. May contain following values: INSERT, UPDATE, DELETE or XMI. The XMI seems to indicate insertion of data via XMI file, in this case the BinContent2 has a Type attribute containing the value INSERT.")]
        [DataSource(DBTableName.t_snapshot, "style")]
        public String Style { get; internal set; }

        [Description("")]
        [DataSource(DBTableName.t_snapshot, "elementid")]
        public String ElementID { get; internal set; }

        [Description("")]
        [DataSource(DBTableName.t_snapshot, "elementtype")]
        public String ElementType { get; internal set; }

        [Description("")]
        [DataSource(DBTableName.t_snapshot, "strcontent")]
        public String StrContent { get; internal set; }

        [DataSource(DBTableName.t_snapshot, "bincontent1")]
        internal String _BinContent1 { get; set; }

        /// <summary>
        /// Contains the whole information about the modification in XML format.
        /// </summary>
        [Description("Contains the whole information about the modification in XML format.")]
        public String BinContent1
        {
            get
            {
                Byte[] unzippedBytes = new byte[0];
                // The field holds Base64 text of a zip archive; only the first entry is read, and
                // a null or empty field makes this throw.
                using (MemoryStream zippedStream = new MemoryStream(Convert.FromBase64String(this._BinContent1)))
                {
                    using (ZipArchive archive = new ZipArchive(zippedStream, ZipArchiveMode.Read))
                    {
                        using (Stream unzippedEntryStream = archive.Entries[0].Open())
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                unzippedEntryStream.CopyTo(ms);
                                unzippedBytes = ms.ToArray();
                            }
                        }
                    }
                }
                // The unzipped bytes are read as UTF-16 little-endian text.
                return Encoding.Unicode.GetString(unzippedBytes);
            } // ...get (BinContent1)
        } // ...BinContent1 (property)

        [DataSource(DBTableName.t_snapshot, "bincontent2")]
        internal String _BinContent2 { get; set; }

        /// <summary>
        /// Contains partial information about the modification in XML format (e.g. the old values are not avilable).
        /// </summary>
        [Description("Contains partial information about the modification in XML format (e.g. the old values are not available).")]
        public String BinContent2
        {
            get
            {
                // This field is plain Base64 of UTF-16 text with no compression, unlike
                // BinContent1.
                return Encoding.Unicode.GetString(Convert.FromBase64String(this._BinContent2));
            } // ...get (BinContent2)
        } // ...BinContent2 (property)

        /// <summary>
        /// Contains the User attribute of the /LogItem/Details element from BinContent1.
        /// the value is provided for convenience and corresponds to the `User` value in the Audit view.
        /// </summary>
        [Description("Contains the User attribute of the /LogItem/Details element from BinContent1. the value is provided for convenience and corresponds to the User value in the Audit view.")]
        public String User
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(this.BinContent1);
                // Each read decompresses and parses BinContent1 again, so reading User and
                // Timestamp together does this twice.
                return doc.SelectNodes("/LogItem/Details")[0].Attributes["User"].Value;
            } // ...get ...
        } // ...User (property)

        /// <summary>
        /// Contains the DateTime attribute of the /LogItem/Details element from BinContent1.
        /// The value is provided for convenience and corresponds to the `Timestamp` value in the Audit view.
        /// </summary>
        [Description("Contains the DateTime attribute of the /LogItem/Details element from BinContent1. The value is provided for convenience and corresponds to the Timestamp value in the Audit view.")]
        public String Timestamp
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(this.BinContent1);
                return doc.SelectNodes("/LogItem/Details")[0].Attributes["DateTime"].Value;
            } // ...get ...
        } // ...Timestamp

        /// <summary>
        /// Affected rows (i.e. repository items).
        /// </summary>
        public IReadOnlyList<EAAuditLogRecordAffectedRow> AffectedRows
        {
            get
            {
                if (this._AffectedRows == null)
                    this._AffectedRows = this.GetAffectedRows();
                return this._AffectedRows.AsReadOnly();
            } // ...get ...
        } // ...AffectedRows (property)

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="repository">The EARepository object.</param>
        internal EAAuditLogRecord(EARepository repository) :
            base(repository)
        { } // ...EAAuditLogRecord(EARepository)

        /// <summary>
        /// Gets the affected rows (i.e. repository items).
        /// </summary>
        /// <returns>The list of affected rows.</returns>
        private List<EAAuditLogRecordAffectedRow> GetAffectedRows()
        {
            EAAuditLogRecordAffectedRow auditLogRecordAffectedRow;           
            List<EAAuditLogRecordAffectedRow> retVal = new List<EAAuditLogRecordAffectedRow>();
            XmlDocument doc = new XmlDocument();
            // Each Row element under /metadata becomes one affected row, and only its Number
            // attribute is copied.
            doc.LoadXml(this.BinContent2);
            foreach (XmlNode affectedRow in doc.SelectNodes("/metadata/Row"))
            {
                auditLogRecordAffectedRow = new EAAuditLogRecordAffectedRow(this);
                auditLogRecordAffectedRow.Number = affectedRow.Attributes["Number"].Value;
                retVal.Add(auditLogRecordAffectedRow);
            } // ...foreach (XmlNode affectedRow in doc.SelectNodes("/metadata/Row"))
            return retVal;
        } // ...GetAffectedRows()

        /// <summary>
        /// Converts the position value to a DateTime value.
        /// </summary>
        /// <param name="position">The position value.</param>
        /// <returns>The DateTime value.</returns>
        public static DateTime PositionToDatetime(int position)
        {
            // For example 43831500 gives 43831 days and a fraction of 500, which is 43200 seconds,
            // i.e. noon.
            int days = position / 1000;
            int fraction = position - (days * 1000);
            // Fraction holds thousandths of a day, so each step is 86.4 seconds; the 1000d divisor
            // keeps the division in floating point.
            int seconds = (int)Math.Round(24 * 60 * 60 * fraction / 1000d);
            DateTime retVal = new DateTime(1899, 12, 30);
            retVal = retVal.AddDays(days);
            retVal = retVal.AddSeconds(seconds);
            return retVal;
        } // ...PositionToDatetime()

        /// <summary>
        /// Converts the datetime value to the position value.
        /// </summary>
        /// <param name="dt">The DateTime value.</param>
        /// <returns>The position value.</returns>
        public static int DatetimeToPosition(DateTime dt)
        {
            // Dates before the 30.12.1899 epoch would give a negative position.
            if (dt < new DateTime(1899, 12, 30))
                throw new ArgumentException();
            TimeSpan delta = dt - new DateTime(1899, 12, 30);
            int days = (int)delta.TotalDays;
            // The rest of the day is rounded to thousandths, so precision is about 86 seconds; for
            // example 18:00 gives 750.
            int fraction = (int)Math.Round((delta.TotalDays - days) * 1000d);
            // Rounding a time just before midnight can give 1000, which would spill into the next
            // day, so it is clamped to 999.
            if (fraction > 999)
                fraction = 999;
            return (days * 1000) + fraction;
        } // ...DatetimeToPosition()
    } // ...EAAuditLogRecord
}
