/*
 * Holds one step parsed from a scenario's XML; EAScenario.GetSteps creates each instance and sets
 * every property from the step element's attributes, since none of them has a DataSource and
 * GetItems would reject the type.
 */
using System;
using System.Linq;

namespace RepositoryAccess
{
    public class EAScenarioStep : RepositoryItem
    {
        #region Properties

        [Description("Scenario step GUID.")]
        public string GUID { get; internal set; }

        [Description("GUID of the scenario that the step is a part of.")]
        public string ScenarioGUID
        {
            // The cast holds because the only constructor takes an EAScenario parent.
            get { return ((EAScenario)Parent).GUID; }
        }

        [Description("Identifies whether the step is being performed by a user or the system.")]
        public string Type { get; internal set; }

        [Description("Identifies the action specified for the step.")]
        public string Action { get; internal set; }

        /// <summary>
        /// EAScenario also matches this value when turning a join GUID into a merge level.
        /// </summary>
        [Description("The number of the step as shown in the scenario editor.")]
        public string Level { get; internal set; }

        [Description("The input and requirements that are relevant to the step. ")]
        public string Uses { get; internal set; }

        [Description("Any results that are given from the step.")]
        public string Results { get; internal set; }

        [Description("A description of the state the system enters when the step is executed.")]
        public string State { get; internal set; }

        #endregion Properties


        #region Constructors

        internal EAScenarioStep(EAScenario parent) : base(parent)
        { 
        }

        #endregion Constructors
    }
}
