using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RepositoryAccess
{
	public class EAInteropRepository : EARepository
	{
		static private readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private EA.Repository Repository;

		public override string ConnectionString { get { return Repository.ConnectionString; } }

		/// <summary>
		/// An empty type string maps to UNKNOWN. Any name not in EARepositoryType throws.
		/// </summary>
		public override EARepositoryType GetRepositoryType()
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			string repositoryType = Repository.RepositoryType();
			if (repositoryType == "") { return EARepositoryType.UNKNOWN; }
			if (Enum.TryParse(repositoryType, out EARepositoryType eaRepoType)) { return eaRepoType; }
			else { throw new Exception("Repository type \"" + repositoryType + "\" is not supported."); }
		}

		public override int LibraryVersion { get { return Repository.LibraryVersion; } }

		/// <summary>
		/// Creates a new automation instance through its COM class ID and refuses libraries older
		/// than build 1305, exiting the instance first.
		/// </summary>
		public EAInteropRepository()
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			// Prepare COM object.
			Type type = Marshal.GetTypeFromCLSID(new Guid("67F4E0FA-46A7-4255-B084-69A9433D08C3"));
			Repository = (EA.Repository)Activator.CreateInstance(type);
			// Check library version.
			int minimumLibVersion = 1305;
			if (LibraryVersion < minimumLibVersion)
			{
				NotSupportedException e = new NotSupportedException("Currently installed version of Enterprise Architect is " + LibraryVersion.ToString() + "." + Environment.NewLine + "Please install version " + minimumLibVersion.ToString() + " or later.");
				// The instance just created is exited, so the application does not keep running.
				Repository.Exit();
				throw e;
			}
		}

		/// <summary>
		/// Wraps an existing automation instance. An empty connection string means no model is open
		/// yet, so the helper tables are built later by OpenFile.
		/// </summary>
		public EAInteropRepository(EA.Repository repository)
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			if (repository == null) { throw new ArgumentNullException("repository"); }
			if (repository.ConnectionString == null) { throw new ArgumentNullException("repository.ConnectionString"); }
			Repository = repository;
			if (Repository.ConnectionString != "")
			{
				GetRepositoryType();
				DBHashTable = new DatabaseHashTable(this);
				DBFunctions = new DatabaseFunctions(this);
			}
		}

		public override bool OpenFile(string filePath)
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			// The helpers are cleared first, so a failed open does not leave tables from the
			// previous model behind.
			this.DBHashTable = null;
			this.DBFunctions = null;
			if (Repository.OpenFile(filePath))
			{
				GetRepositoryType();
				DBHashTable = new DatabaseHashTable(this);
				DBFunctions = new DatabaseFunctions(this);
				return true;
			}
			return false;
		}

		public override void CloseFile()
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			this.DBHashTable = null;
			this.DBFunctions = null;
			// The profiling stopwatches are dropped and recreated lazily on the next call.
			this.GetDiagramImageStopwatch = this.GetItemsStopwatch = this.ExecuteSQLStatementStopwatch = null;
			Repository.CloseFile();
		}

		public override void Exit()
		{
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			this.DBHashTable = null;
			this.DBFunctions = null;
			this.GetDiagramImageStopwatch = this.GetItemsStopwatch = this.ExecuteSQLStatementStopwatch = null;
			Repository.Exit();
		}

		/// <summary>
		/// Returns an empty array when the image could not be saved. Throws if the diagram's size
		/// fields are not integers.
		/// </summary>
		internal override byte[] GetDiagramImage(EADiagram diagram)
		{
			if (GetDiagramImageStopwatch == null) { GetDiagramImageStopwatch = new ProgramProfiling.ProfilerStopwatch(); }
			this.GetDiagramImageStopwatch.Start();
			if (log.IsInfoEnabled) { log.Info("Entering function"); }
			if (diagram == null) { throw new ArgumentNullException("diagram"); }
			if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }
			// --
			byte[] image = new byte[] { };
			// Each diagram gets its own temp file name based on its GUID.
			string tmpDiagramImagePath = System.IO.Path.GetTempPath() + diagram.GUID + ".png";
			// Get the diagram's initial size values.
			Int32 initCX = Int32.Parse(diagram.CX);
			Int32 initCY = Int32.Parse(diagram.CY);
			// Calculate a bigger size by using the dimensions of the space occupied by the diagram's elements.
			// Increase right margin by 25 points.
			Int32 bigCX = Int32.Parse(diagram.MaxRight) + 25;
			// Increase bottom margin by 25 points.
			Int32 bigCY = Int32.Parse(diagram.MaxBottom) + 25;
			// EA does not play nice with a smaller scaling factor when the diagram's size is bigger than the given values - like 1700 x 1100 and a factor of 0.7.
			// So before creating an image set the factor to 1 (= no scaling).
			string newPDATA = Regex.Replace(diagram.PDATA, @"(PPgs.cx|PPgs.cy|ScalePI)=[0-9]+", delegate (Match m) { return m.Groups[1].Value + "=1"; });
			// The diagram row is changed in the repository itself, so the inner finally must put
			// back the original size and pdata even if saving fails.
			try
			{
				Repository.Execute("UPDATE t_diagram SET cx=" + bigCX + ", cy=" + bigCY + ", pdata='" + newPDATA.Replace("'", "''") + "' WHERE diagram_id=" + diagram.ID);
				bool imageSaved;
				try
				{
					imageSaved = Repository.GetDiagramByID(Int32.Parse(diagram.ID)).SaveImagePage(1, 1, 0, 0, tmpDiagramImagePath, 0);
				}
				finally
				{
					// Restores the values read before the change, including the unmodified pdata.
					Repository.Execute("UPDATE t_diagram SET cx=" + initCX + ", cy=" + initCY + ", pdata='" + diagram.PDATA.Replace("'", "''") + "' WHERE diagram_id=" + diagram.ID);
				}
				if (imageSaved == true) { image = System.IO.File.ReadAllBytes(tmpDiagramImagePath); }
			}
			finally
			{
				// The temp file is removed whether or not the image was read.
				System.IO.File.Delete(tmpDiagramImagePath);
			}
			// --
			this.GetDiagramImageStopwatch.Stop();
			return image;
		}



		/// <summary>
		/// Encodes only the text between tags and leaves the tags as they are. Decoding first keeps
		/// "&amp;amp;" from turning into "&amp;amp;amp;".
		/// </summary>
		private static string FullyEntitizeInnerTexts(string pseudoHTML)
		{
			return Regex.Replace
			(
				pseudoHTML,
				@"(^|>)([^<>]+)(<|$)",
				delegate (Match match)
				{
					// Decode text.
					// This is needed prevent double-encoding.
					String text = System.Net.WebUtility.HtmlDecode(match.Groups[2].Value);
					// Encode text.
					text = System.Net.WebUtility.HtmlEncode(text);
					// Double spaces "  " would be seen as single spaces " " (= they will collapse).
					// By replacing " " with "&nbsp;" (= non-breaking space) the collapsing can be prevented.
					text = text.Replace("  ", "&nbsp;&nbsp;");
					// Put back the ">" and "<" symbols.
					text = match.Groups[1].Value + text + match.Groups[3].Value;
					return text;
				}
			);
		}

		internal override string GetFormatFromField(EAFieldFormat outputFormat, string input)
		{
			// A null input throws. An empty input returns an empty string without calling the
			// repository.
			if (input == null) { throw new ArgumentNullException("text"); }
			if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }
			StringBuilder result = new StringBuilder();
			if (input != "")
			{
				if (outputFormat == EAFieldFormat.TXT)
				{
					result.Append(Repository.GetFormatFromField(outputFormat.ToString(), input));
				}
				else
				{
					// Format list off EA "standard" HTML.
					Regex listTags = new Regex(@"<\/?(?:ul|ol|li|dl|dt|dd)>", RegexOptions.IgnoreCase);
					// Works line by line so list markup can be handled apart from plain text
					// lines.
					using (System.IO.StringReader stringReader = new System.IO.StringReader(input))
					{
						string line;
						while ((line = stringReader.ReadLine()) != null)
						{
							// Lines with list tags get no <br />, because the list elements
							// already break the lines. Leading whitespace is removed before the
							// tag.
							if (listTags.Match(line).Success)
							{
								line = new Regex(@"^\s+<").Replace(line, "<");
								line = FullyEntitizeInnerTexts(line);
							}
							else
							{
								line = FullyEntitizeInnerTexts(line);
								// No <br /> after the last line, so the output does not end with
								// an empty break.
								if (stringReader.Peek() != -1) { line = line + "<br />"; }
							}
							if (stringReader.Peek() != -1) { line = line + Environment.NewLine; }
							result.Append(line);
						}
					}
				}
			}
			return result.ToString();
		}

		public override void ExecuteSQLStatement(string sqlStatement, out DataTable table)
		{
			if (ExecuteSQLStatementStopwatch == null) { ExecuteSQLStatementStopwatch = new ProgramProfiling.ProfilerStopwatch(); }
			this.ExecuteSQLStatementStopwatch.Start();
			try
			{
				if (log.IsInfoEnabled) { log.Info("Entering function"); }
				if (sqlStatement == null) { throw new ArgumentNullException("sqlStatement"); }
				if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }
				if (log.IsInfoEnabled) { log.Info("sqlStatement=\"" + sqlStatement + "\"."); }
				table = null;
				XmlNodeList resultRows;
				string result;
				try
				{
					// The original error is only logged. Callers get a generic exception.
					result = Repository.SQLQuery(sqlStatement);
				}
				catch (Exception e)
				{
					log.Error(e);
					throw new Exception("Repository access error. Could not execute SQL statement.");
				}
				if (log.IsDebugEnabled) { log.Debug("result=\"" + result + "\"."); }
				// The automation interface returns XML even when there are no rows, so an empty string
				// is treated as a failure.
				if (result == "")
				{
					log.Error("Repository access error. Result is an empty string.");
					throw new Exception("Repository access error. Result is an empty string.");
				}
				// Transform the text-based table from "result" into a real DataTable.
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(result);
				// Column names are taken from the first row only, so every row is expected to have the
				// same cells in the same order.
				resultRows = doc.SelectNodes("/EADATA/Dataset_0/Data/Row");
				table = new DataTable();
				// Fill the data table only if there are rows in the result.
				if (resultRows.Count > 0)
				{
					foreach (XmlNode n in resultRows[0].ChildNodes)
					{
						DataColumn c = table.Columns.Add(n.Name);
						// Every column is stored as a non-null string, whatever the database type was.
						c.DataType = typeof(string);
						c.AllowDBNull = false;
					}
					foreach (XmlNode resultRow in resultRows)
					{
						List<string> dataRow = new List<string>();
						foreach (XmlNode resultRowCell in resultRow.ChildNodes)
						{
							// Do not call repository.GetFormatFromField() here; it destroys html tags.
							dataRow.Add(resultRowCell.InnerText);
						}
						table.Rows.Add(dataRow.ToArray());
					}
				}
			}
			finally
			{
				this.ExecuteSQLStatementStopwatch.Stop();
			}
		}
	}
}
