/*
 * Gives repository access over an ODBC connection. OpenFile treats its argument as a connection
 * string, opens it, and then builds DBHashTable and DBFunctions, which the element classes use for
 * their lazy loads. CloseFile and Exit clear those helpers and the profiling stopwatches before
 * they close or dispose the connection. ExecuteSQLStatement copies a query result into a DataTable
 * with only string columns. GetFormatFromField turns stored note text into plain text or simple
 * HTML. For this repository type, diagram images are empty and LibraryVersion is -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using log4net;
using ProgramProfiling;

namespace RepositoryAccess
{
    // Class representing the 'DBMS' EA database format.
    public class EAOdbcRepository : EARepository
    {
        #region "Member Variables"

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The one connection used by every query. It is created in the constructor and reused
        /// across OpenFile and CloseFile calls.
        /// </summary>
        private OdbcConnection Repository;

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Reads "" after a failed open. The guards in GetDiagramImage, GetFormatFromField and
        /// ExecuteSQLStatement test for "" to detect that.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return (this.Repository.ConnectionString);
            }
        }

        /// <summary>
        /// Identifies the database from the lowercased ODBC driver file name. Names starting
        /// "psqlodbc" give POSTGRES, "myodbc" gives MYSQL and "sqora" gives ORACLE. FIREBIRD needs
        /// the exact name "ssodbcfb.dll", and any other driver gives UNKNOWN.
        /// </summary>
        public override EARepositoryType GetRepositoryType()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            string drv = this.Repository.Driver.ToLower();
            if (log.IsInfoEnabled)
            {
                log.Info("Driver=\"" + drv + "\".");
            }
            if (drv.StartsWith("psqlodbc"))
            {
                return (EARepositoryType.POSTGRES);
            }
            else
            {
                if (drv.StartsWith("myodbc"))
                {
                    return (EARepositoryType.MYSQL);
                }
                else
                {
                    if (drv.StartsWith("sqora"))
                    {
                        return (EARepositoryType.ORACLE);
                    }
                    else
                    {
                        if (drv == "ssodbcfb.dll")
                        {
                            return (EARepositoryType.FIREBIRD);
                        }
                        return (EARepositoryType.UNKNOWN);
                    }
                }
            }
        }

        public override int LibraryVersion
        {
            get
            {
                // -1 is returned as the library version for this repository type.
                return (-1);
            }
        }

        #endregion

        #region "Object life cycle"

        public EAOdbcRepository()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            this.Repository = new OdbcConnection();
        } 

        #endregion

        #region "Object absolute members"

        public override bool OpenFile(string filePath)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            // The helpers are cleared before the open, so a failed open leaves them null and not
            // tied to an earlier connection.
            this.DBHashTable = null;
            this.DBFunctions = null;

            try
            {
                // filePath is used as an ODBC connection string, not as a file path.
                this.Repository.ConnectionString = filePath;
                this.Repository.Open();
            }
            catch 
            {
                // Clearing the string makes later calls fail with InvalidOperationException. The
                // bare throw keeps the original exception and its stack.
                this.Repository.ConnectionString = "";
                throw;
            }

            // The result is not used. The call only logs the driver name when info logging is on.
            this.GetRepositoryType();
            // Both helpers are given this repository only after the connection is open.
            this.DBHashTable = new DatabaseHashTable(this);
            this.DBFunctions = new DatabaseFunctions(this);
            return (true);
        }

        /// <summary>
        /// Clears the helpers and stopwatches and closes the connection. The connection object is
        /// kept, so OpenFile can be called again.
        /// </summary>
        public override void CloseFile()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            this.DBHashTable = null;
            this.DBFunctions = null;
            GetItemsStopwatch = null;
            GetDiagramImageStopwatch = null;
            ExecuteSQLStatementStopwatch = null;
            this.Repository.Close();
        }

        public override void Exit()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            this.DBHashTable = null;
            this.DBFunctions = null;
            GetItemsStopwatch = null;
            GetDiagramImageStopwatch = null;
            ExecuteSQLStatementStopwatch = null;
            // Exit disposes the connection instead of only closing it, after the same clean-up as
            // CloseFile.
            this.Repository.Dispose();
        }

        internal override byte[] GetDiagramImage(EADiagram diagram)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Entering function");
            }
            // check parameters
            if (diagram == null)
            {
                throw new ArgumentNullException("diagram");
            }
            else
            {
                if (this.ConnectionString == "")
                {
                    throw new InvalidOperationException("ConnectionString is empty.");
                }
                else
                {
                    // After the argument and connection checks, every call returns an empty array,
                    // so callers get no image bytes from this repository type.
                    return (new byte[] { });
                }
            }
        }

        private static string FullyEntitizeInnerTexts(string pseudoHTML)
        {
            // Only the text between tags is decoded and then re-encoded, so entities that already
            // exist are not encoded twice. Runs of two spaces become &nbsp; pairs so the spacing
            // survives in HTML.
            return (Regex.Replace(pseudoHTML, @"(^|>)([^<>]+)(<|$)", delegate (Match match)
            {
                string PlainText = System.Net.WebUtility.HtmlDecode(match.Groups[2].Value);
                string EntitizedText = System.Net.WebUtility.HtmlEncode(PlainText);
                // The replace does not overlap, so three spaces become "&nbsp;&nbsp; ", and a
                // single space stays as it is.
                EntitizedText = EntitizedText.Replace("  ", "&nbsp;&nbsp;");
                string Result = match.Groups[1].Value + EntitizedText + match.Groups[3].Value;
                return (Result);
            }));
        }

        /// <summary>
        /// Null input throws, and an empty string returns "". TXT returns the input unchanged. HTML
        /// escapes the text of each line and joins the lines with &lt;br /&gt; plus a newline.
        /// </summary>
        internal override string GetFormatFromField(EAFieldFormat outputFormat, string input)
        {
            // check parameters
            if (input == null)
            {
                throw new ArgumentNullException("text");
            }
            else
            {
                if (this.ConnectionString == "")
                {
                    throw new InvalidOperationException("ConnectionString is empty.");
                }
                else
                {
                    // functionality
                    StringBuilder Result = new StringBuilder();
                    if (input != "")
                    {
                        if (outputFormat == EAFieldFormat.TXT)
                        {
                            Result.Append(input);
                        }
                        else
                        {
                            // Matches list tags opening or closing in any case, such as "<LI>" or
                            // "</ul>". It does not match "<li class=...>", because '>' must follow
                            // the tag name directly.
                            Regex re = new Regex(@"<\/?(?:ul|ol|li|dl|dt|dd)>", RegexOptions.IgnoreCase);
                            using (StringReader sr = new StringReader(input))
                            {
                                string ln;
                                do
                                {
                                    ln = sr.ReadLine();
                                    if (ln == null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (re.Match(ln).Success)
                                        {
                                            // On list-tag lines, whitespace before the first '<'
                                            // is removed and no <br /> is added, so list markup is
                                            // not split by extra line breaks.
                                            ln = new Regex(@"^\s+<").Replace(ln, "<"); ln = FullyEntitizeInnerTexts(ln);
                                        }
                                        // we don't escape the whole <li> contents but rather only the stuff between tags
                                        else
                                        {
                                            ln = FullyEntitizeInnerTexts(ln);
                                            // Peek returns -1 after the last line, so the final
                                            // line gets neither <br /> nor a newline. For example,
                                            // "a\nb" becomes "a<br />" + NewLine + "b".
                                            if (sr.Peek() != -1) ln += "<br />"; // nl2br
                                        }
                                        if (sr.Peek() != -1) ln += System.Environment.NewLine;
                                        Result.Append(ln);
                                    }
                                }
                                while (true);
                            }
                        }
                    }
                    return (Result.ToString());
                }
            }
        }

        public override void ExecuteSQLStatement(string sqlStatement, out DataTable table)
        {
            // start of profiling
            if (this.ExecuteSQLStatementStopwatch == null)
            {
                // The stopwatch is created on demand because CloseFile and Exit set it to null.
                // Stop sits in finally, so time is counted even when the query throws.
                this.ExecuteSQLStatementStopwatch = new ProfilerStopwatch();
            }
            this.ExecuteSQLStatementStopwatch.Start();
            try
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Entering function");
                }
                // check parameters
                if (sqlStatement == null)
                {
                    throw new ArgumentNullException("sqlStatement");
                }
                else
                {
                    if (this.ConnectionString == "")
                    {
                        throw new InvalidOperationException("ConnectionString is empty.");
                    }
                    else
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("sqlStatement=\"" + sqlStatement + "\".");
                        }
                        // functionality
                        table = null;
                        using (OdbcCommand cmd = new OdbcCommand(sqlStatement, this.Repository))
                        {
                            using (OdbcDataReader dr = cmd.ExecuteReader())
                            {
                                table = new DataTable();
                                // there is at least one row
                                if (dr.HasRows)
                                {
                                    // build columns
                                    for (int fieldIndex = 0; fieldIndex <= dr.FieldCount - 1; fieldIndex++)
                                    {
                                        DataColumn column = table.Columns.Add(dr.GetName(fieldIndex));
                                        // Every column is a non-null string, so each value is
                                        // turned into text below before the row is added.
                                        column.DataType = typeof(string);
                                        column.AllowDBNull = false;
                                    }
                                    // build rows
                                    while (dr.Read())
                                    {
                                        List<string> fields = new List<string>();
                                        for (int fieldIndex = 0; fieldIndex <= dr.FieldCount - 1; fieldIndex++)
                                        {
                                            string val = null;
                                            object o = dr.GetValue(fieldIndex);
                                            // A database NULL arrives as DBNull.Value, not null.
                                            // Its ToString gives "", so it also ends up as an
                                            // empty string.
                                            if (o == null)
                                            {
                                                val = "";
                                            }
                                            else
                                            {
                                                if (o is byte[])
                                                {
                                                    // Binary values become Base64 text with a line break
                                                    // every 76 characters.
                                                    val = Convert.ToBase64String((byte[])o, Base64FormattingOptions.InsertLineBreaks);
                                                }
                                                else
                                                {
                                                    if (o is System.DateTime)
                                                    {
                                                        // Dates become the current culture's short date, and
                                                        // the time part is lost.
                                                        val = ((DateTime)o).ToShortDateString();
                                                    }
                                                    else
                                                    {
                                                        val = o.ToString();
                                                    }
                                                }
                                            }
                                            fields.Add(val);
                                        }
                                        // The string array fills the columns by position, in the
                                        // reader's field order.
                                        table.Rows.Add(fields.ToArray());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // end of profiling
                this.ExecuteSQLStatementStopwatch.Stop();
            }
        } 

        #endregion

    }
}
