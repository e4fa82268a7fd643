/*
 * Represents one scenario row of t_objectscenarios and derives two things from its stored XML: the
 * step list, parsed once from XmlContent on the first read of Steps, and its link to a basic path.
 * The three BasicPath properties share one lazy lookup that scans the sibling scenarios of the
 * owning element, searching their step XML for a child node whose guid equals this scenario's
 * GUID; the scenario holding that reference is taken as the basic path. Notes are kept raw in
 * _Notes and converted through the repository on every read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace RepositoryAccess
{
    public class EAScenario : RepositoryItem
    {
        #region Properties

        [Description("Scenario GUID.")]
        [DataSource(DBTableName.t_objectscenarios, "ea_guid", true)]
        public string GUID { get; internal set; }

        [Description("Element ID of the element this scenario belongs to.")]
        [DataSource(DBTableName.t_objectscenarios, "object_id")]
        public string ParentID { get; internal set; }

        [Description("Scenario name.")]
        [DataSource(DBTableName.t_objectscenarios, "scenario")]
        public string Name { get; internal set; }

        /// <summary>
        /// Raw notes column, read only through Notes and NotesHtml, which convert it on every
        /// access without caching the result.
        /// </summary>
        [DataSource(DBTableName.t_objectscenarios, "notes")]
        internal string _Notes { get; set; }
        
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

        [Description("The scenario type (for example, Basic Path).")]
        [DataSource(DBTableName.t_objectscenarios, "scenariotype")]
        public string Type { get; internal set; }

        /// <summary>
        /// Scenario XML with a path root and step children; an empty string yields no steps and
        /// makes the basic path lookup skip this scenario when it scans siblings.
        /// </summary>
        [DataSource(DBTableName.t_objectscenarios, "xmlcontent")]
        internal string XmlContent { get; set; }

        [Description("List of steps defined for the scenario.")]
        public IReadOnlyList<EAScenarioStep> Steps
        {
            get
            {
                if (_Steps == null)
                {
                    _Steps = GetSteps();
                }
                // The list is parsed only once; each read returns a new read-only wrapper over it,
                // so callers cannot add or remove steps.
                return _Steps.AsReadOnly();
            }
        }
        private List<EAScenarioStep> _Steps;

        [Description("Name of the basic path scenario if this scenario is" +
                     " an alternative/exception scenario. Returns the name" +
                     " of itself if this is scenario is a basic path scenario.")]
        public string BasicPathName
        {
            get
            {
                // LookForBasicPath always assigns BasicPath, either a sibling or this scenario
                // itself, so the lookup runs at most once per instance and all three properties
                // then read the cached results.
                if (BasicPath == null)
                {
                    LookForBasicPath(out BasicPath, out _BasicPathBranchLevel, out _BasicPathMergeLevel);
                }
                return BasicPath.Name;
            }
        }

        [Description("Branch level in the basic path scenario if this scenario is" +
                     " an alternative/exception scenario. Returns empty string" +
                     " if this scenario is a basic path scenario.")]
        public string BasicPathBranchLevel
        {
            get
            {
                if (BasicPath == null)
                {
                    LookForBasicPath(out BasicPath, out _BasicPathBranchLevel, out _BasicPathMergeLevel);
                }
                return _BasicPathBranchLevel;
            }
        }

        [Description("Merge level in the basic path scenario if this scenario is" +
                     " an alternative/exception scenario. Returns the string \"End\"" +
                     " if this is an exception scenario or an alternative that does not" +
                     " join its basic path. Returns empty string" +
                     " if this scenario is a basic path scenario.")]
        public string BasicPathMergeLevel
        {
            get
            {
                if (BasicPath == null)
                {
                    LookForBasicPath(out BasicPath, out _BasicPathBranchLevel, out _BasicPathMergeLevel);
                }
                return _BasicPathMergeLevel;
            }
        }

        /// <summary>
        /// Null until the first lookup; afterwards it points to this instance when the scenario is
        /// itself a basic path.
        /// </summary>
        private EAScenario BasicPath;
        private string _BasicPathBranchLevel;
        private string _BasicPathMergeLevel;
        #endregion Properties

        #region Constructors

        internal EAScenario(EAElement parent) : base(parent)
        {
        }

        #endregion Constructors

        #region Methods

        private List<EAScenarioStep> GetSteps()
        {
            List<EAScenarioStep> list = new List<EAScenarioStep>();

            if (XmlContent != "")
            {
                XmlDocument document = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities referenced
                // by the stored XML.
                document.XmlResolver = null;
                document.LoadXml(XmlContent);
                XmlNodeList nodes = document.SelectNodes("/path/step");
                foreach (XmlNode node in nodes)
                {
                    EAScenarioStep newStep = new EAScenarioStep(this);
                    // Every step element must carry all seven attributes: for a missing one the
                    // indexer returns null and reading Value throws.
                    newStep.GUID = node.Attributes["guid"].Value;
                    newStep.Type = node.Attributes["trigger"].Value;
                    newStep.Action = node.Attributes["name"].Value;
                    newStep.Level = node.Attributes["level"].Value;
                    newStep.Uses = node.Attributes["uses"].Value;
                    newStep.Results = node.Attributes["result"].Value;
                    newStep.State = node.Attributes["state"].Value;
                    list.Add(newStep);
                }
            }

            return list;
        }

        private void LookForBasicPath(out EAScenario basicPath, out string branchLevel, out string mergeLevel)
        {
            // The cast holds because the only constructor takes an EAElement parent.
            foreach (EAScenario scenario in ((EAElement)Parent).Scenarios)
            {
                // Look only for alternative/exception scenarios
                if (scenario == this || scenario.XmlContent == "") { continue; }

                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(scenario.XmlContent);
                XmlNodeList nodes = document.SelectNodes("/path/step");
                foreach (XmlNode node in nodes)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // A match means a step of the other scenario has a child node referring to
                        // this scenario, which makes that other scenario the basic path; the first
                        // match found wins.
                        if (GUID == childNode.Attributes["guid"].Value)
                        {
                            // We found the alternative/exception path that we're looking for.
                            // Now, go through the steps of the basic path to find the merge level.
                            basicPath = scenario;
                            // Strips lowercase letters from the level, for example "3a" becomes
                            // "3", leaving only the step number.
                            branchLevel = Regex.Replace(childNode.Attributes["level"].Value, "[a-z]", "");
                            mergeLevel = childNode.Attributes["join"].Value;
                            // The join attribute holds either "End" or the GUID of a basic path
                            // step; a GUID is swapped for that step's Level, so a join equal to
                            // the GUID of the step with Level "5" yields "5", and with no matching
                            // step the GUID itself is returned.
                            if (mergeLevel != "End")
                            {
                                // Reading scenario.Steps parses and caches the basic path's own
                                // step list.
                                foreach (EAScenarioStep basicPathStep in scenario.Steps)
                                {
                                    if (mergeLevel == basicPathStep.GUID)
                                    {
                                        mergeLevel = basicPathStep.Level;
                                        break;
                                    }
                                }
                            }
                            return;
                        }
                    }
                }
            }

            // No match found, so it must be a basic path scenario.
            basicPath = this;
            // Empty branch and merge levels mark a basic path and are what the BasicPath level
            // properties return for it.
            branchLevel = "";
            mergeLevel = "";
        }

        #endregion Methods
    }
}
