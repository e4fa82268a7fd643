/*
 * Wraps one operation parameter from t_operationparams. The collection settings LowerBound,
 * UpperBound, IsOrdered and AllowDuplicates are not columns; they are parsed from t_xref rows
 * whose client is this parameter's GUID and whose name is CustomProperties. The t_xref table is
 * fetched once and cached, but the name-to-value dictionary is rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace RepositoryAccess
{
	public class EAParameter : RepositoryItem
	{
		[Description("Parameter GUID.")]
		[DataSource(DBTableName.t_operationparams, "ea_guid", true)]
		public string GUID { get; internal set; }

		[Description("Operation ID of the operation that this parameter belongs to.")]
		[DataSource(DBTableName.t_operationparams, "operationid")]
		public string OperationID { get; internal set; }		

		[Description("The name of the parameter.")]
		[DataSource(DBTableName.t_operationparams, "name")]
		public string Name { get; internal set; }

		[DataSource(DBTableName.t_operationparams, "notes")]
		internal string _Notes { get; set; }
		[Description("Notes in plain text format (i.e. without formatting).")]
		public string Notes { get { return Repository.GetFormatFromField(EAFieldFormat.TXT, _Notes); } }
		[Description("Notes in HTML format.")]
		public string NotesHtml { get { return Repository.GetFormatFromField(EAFieldFormat.HTML, _Notes); } }

		[Description("A default value for this parameter.")]
		[DataSource(DBTableName.t_operationparams, "default")]
		public string Default { get; internal set; }

		[Description("A flag indicating that the parameter is Const (cannot be altered).")]
		[DataSource(DBTableName.t_operationparams, "const")]
		public bool IsConst { get; internal set; }

		[Description("A ClassifierID for the parameter, if known.")]
		[DataSource(DBTableName.t_operationparams, "classifier")]
		public string ClassifierID { get; internal set; }

		[Description("The parameter kind - in, inout, out, or return.")]
		[DataSource(DBTableName.t_operationparams, "kind")]
		public string Kind { get; internal set; }

		[Description("The parameter type; can be a primitive type or a defined classifier.")]
		[DataSource(DBTableName.t_operationparams, "type")]
		public string Type { get; internal set; }
		




		/// <summary>
		/// Null until XRefs is first read; then it holds the result of one query.
		/// </summary>
		private DataTable _XRefs;
		private DataTable XRefs
		{
			get
			{
				if (_XRefs == null)
				{
					// A null GUID becomes "" and single quotes are doubled, so the filter is
					// always valid SQL text.
					Repository.ExecuteSQLStatement("SELECT * FROM t_xref WHERE client='" + (this.GUID ?? "").Replace("'", "''") + "'", out _XRefs);
				}
				return _XRefs;
			}
		}



		private Dictionary<string,string> CustomProperties
		{
			get
			{
				// Built fresh on every get. LowerBound and the other properties read it twice
				// (ContainsKey, then the indexer), so the parsing runs twice, but the query does
				// not.
				Dictionary<string, string> customProperties = new Dictionary<string, string>();
				// Each @PROP…@ENDPROP block yields its NAME and VALU texts, each running up to the
				// next '@'. For example, "@PROP=@NAME=lower@ENDNAME;@VALU=0@ENDVALU;@ENDPROP;"
				// yields lower → 0.
				Regex regex = new Regex("(?:@PROP.+?NAME=([^@]*).+?VALU=([^@]*).+?@ENDPROP)+");
				foreach (DataRow row in XRefs.Rows)
				{
					if (row["name"].ToString() == "CustomProperties")
					{
						foreach (Match match in regex.Matches(row["description"].ToString()))
						{
							// A name that appears again overwrites the earlier value.
							customProperties[match.Groups[1].Value] = match.Groups[2].Value;
						}
					}
				}
				return customProperties;
			}
		}



		[Description("A value for the collection lower boundary.")]
		public string LowerBound { get { if (CustomProperties.ContainsKey("lower")) { return CustomProperties["lower"]; } return ""; } }

		[Description("A value for the collection upper boundary.")]
		public string UpperBound { get { if (CustomProperties.ContainsKey("upper")) { return CustomProperties["upper"]; } return ""; } }

		/// <summary>
		/// Returns the bool as text, "True" or "False"; a missing key gives "False".
		/// </summary>
		[Description("Indicates if a collection is ordered or not.")]
		public string IsOrdered { get { if (CustomProperties.ContainsKey("isOrdered")) { return EARepository.StringToBool(CustomProperties["isOrdered"]).ToString(); } return false.ToString(); } }

		/// <summary>
		/// The value is inverted: isUnique true gives "False". A missing isUnique also gives
		/// "False", not the inverse of a default.
		/// </summary>
		[Description("Indicates if duplicates are allowed in the collection.")]
		public string AllowDuplicates { get { if (CustomProperties.ContainsKey("isUnique")) { return (!EARepository.StringToBool(CustomProperties["isUnique"])).ToString(); } return false.ToString(); } }




		/// <summary>
		/// Only an operation can create a parameter, which becomes its parent item.
		/// </summary>
		internal EAParameter(EAOperation parent)
			: base(parent)
		{ }
	}
}
