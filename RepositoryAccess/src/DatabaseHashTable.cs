using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data;

using log4net;

namespace RepositoryAccess
{
    /// <summary>
    /// Class for storing database hash tables.
    /// </summary>
    public class DatabaseHashTable
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// List of hash sets. The class property is immutable.
        /// </summary>
        internal IReadOnlyList<DBHashSet<Int32>> HashSets { get; private set; }

        /// <summary>
        /// Hash set containing packages having one or more child package.
        /// </summary>
        internal DBHashSet<Int32> PackagesHavingChildPackage { get; private set; }

        /// <summary>
        /// Hash set containing packages having one or more child diagram.
        /// </summary>
        internal DBHashSet<Int32> PackagesHavingChildDiagram { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more child element.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingChildElement { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more child diagram.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingChildDiagram { get; private set; }

        /// <summary>
        /// Hash set containing elements presented in one or more diagram.
        /// </summary>
        internal DBHashSet<Int32> ElementsPresentedInDiagram { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more attribute.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingAttribute { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more operation.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingOperation { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more scenario.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingScenario { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more constraint.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingConstraint { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more connector.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingConnector { get; private set; }

        /// <summary>
        /// Hash set containing elements having one or more tagged value.
        /// </summary>
        internal DBHashSet<Int32> ElementsHavingTag { get; private set; }

        /// <summary>
        /// Hash set containing attributes having one or more constraint.
        /// </summary>
        internal DBHashSet<Int32> AttributesHavingConstraint { get; private set; }

        /// <summary>
        /// Hash set containing attribute having one or more tagged value.
        /// </summary>
        internal DBHashSet<Int32> AttributesHavingTag { get; private set; }

        /// <summary>
        /// Hash set containing operations having one or more parameter.
        /// </summary>
        internal DBHashSet<Int32> OperationsHavingParameter { get; private set; }

        /// <summary>
        /// Hash set containing operations having one or more pre-constraint.
        /// </summary>
        internal DBHashSet<Int32> OperationsHavingPreConstraint { get; private set; }

        /// <summary>
        /// Hash set containing operations having one or more post-constraint.
        /// </summary>
        internal DBHashSet<Int32> OperationsHavingPostConstraint { get; private set; }

        /// <summary>
        /// Hash set containing operations having one or more tagged value.
        /// </summary>
        internal DBHashSet<Int32> OperationsHavingTag { get; private set; }

        /// <summary>
        /// Hash set containing connectors having one or more constraint.
        /// </summary>
        internal DBHashSet<Int32> ConnectorsHavingConstraint { get; private set; }

        /// <summary>
        /// Hash set containing connectors having one or more tagged value.
        /// </summary>
        internal DBHashSet<Int32> ConnectorsHavingTag { get; private set; }

        /// <summary>
        /// Default constructor is private in order to prevet creation of the class with all null values.
        /// </summary>
        private DatabaseHashTable()
        { }

        /// <summary>
        /// Constructor (shall be used by the RepositryAccess library).
        /// </summary>
        /// <param name="repository">The EARepository object.</param>
        internal DatabaseHashTable(EARepository repository)
        {
            if (log.IsInfoEnabled)
                log.Info("Entering function");
            if (repository == null)
                throw new ArgumentNullException("repository");

            // The sets are collected here in the same order as they are built, and the order is
            // kept in the read-only list.
            List<DBHashSet<Int32>> hashSets = new List<DBHashSet<int>>();
            DataTable dt;

            // Create hash table of packages having childs.
            PackagesHavingChildPackage = new DBHashSet<int>("PackagesHavingChildPackage");
            // A parent_id of 0 marks a top-level package, so it is left out to keep root packages
            // from counting as parents.
            repository.ExecuteSQLStatement("SELECT DISTINCT parent_id FROM " + DBTableName.t_package.ToString() + " WHERE parent_id<>0",
                out dt);
            // Each value goes through its text form, so any numeric column type the engine returns
            // (for example Int64 or Decimal) parses the same way.
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                PackagesHavingChildPackage.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(PackagesHavingChildPackage);

            // Create hash table of packages having diagrams.
            PackagesHavingChildDiagram = new DBHashSet<int>("PackagesHavingChildDiagram");
            // Only diagrams with parentid 0 sit directly under a package; those with a nonzero
            // parentid belong to an element and are counted below.
            repository.ExecuteSQLStatement("SELECT DISTINCT package_id FROM " + DBTableName.t_diagram.ToString() + " WHERE parentid=0",
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                PackagesHavingChildDiagram.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(PackagesHavingChildDiagram);

            // Create hash table of element having childs.
            ElementsHavingChildElement = new DBHashSet<int>("ElementsHavingChildElement");
            // Package rows in t_object are left out, so this set only holds elements that have
            // non-package child elements.
            repository.ExecuteSQLStatement("SELECT DISTINCT parentid FROM " + DBTableName.t_object.ToString() + " WHERE object_type<>'Package' AND parentid<>0",
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingChildElement.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingChildElement);

            // Create hash table of elements having diagrams.
            ElementsHavingChildDiagram = new DBHashSet<int>("ElementsHavingChildDiagram");
            // A nonzero parentid names the owning element, the complement of the package-level
            // query above.
            repository.ExecuteSQLStatement("SELECT DISTINCT parentid FROM " + DBTableName.t_diagram.ToString() + " WHERE parentid<>0",
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingChildDiagram.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingChildDiagram);

            // Create hash table of elements presented in diagram.
            ElementsPresentedInDiagram = new DBHashSet<int>("ElementsPresentedInDiagram");
            // Placements whose diagram no longer exists in t_diagram are left out, so an element
            // counts only if the diagram is present.
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_diagramobjects.ToString() +
                " WHERE diagram_id IN (SELECT diagram_id FROM " + DBTableName.t_diagram.ToString() + ")",
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsPresentedInDiagram.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsPresentedInDiagram);

            // Create hash table of elements having at least one attribute.
            ElementsHavingAttribute = new DBHashSet<int>("ElementsHavingAttribute");
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_attribute.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingAttribute.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingAttribute);

            // Create hash table of elements having at least one operation.
            ElementsHavingOperation = new DBHashSet<int>("ElementsHavingOperation");
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_operation.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingOperation.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingOperation);

            // Create hash table of elements having at least one scenario.
            ElementsHavingScenario = new DBHashSet<int>("ElementsHavingScenario");
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_objectscenarios.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingScenario.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingScenario);

            // Create hash table of elements having at least one constraint.
            ElementsHavingConstraint = new DBHashSet<int>("ElementsHavingConstraint");
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_objectconstraint.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingConstraint.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingConstraint);

            // Create hash table of elements having at least one connection.
            ElementsHavingConnector = new DBHashSet<int>("ElementsHavingConnector");
            // A connector touches two elements, so both ends are added; the hash set drops ids
            // that appear at both ends.
            repository.ExecuteSQLStatement("SELECT DISTINCT start_object_id FROM " + DBTableName.t_connector.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingConnector.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            // dt is reused for the second result; the first one is no longer needed once its ids
            // are added.
            repository.ExecuteSQLStatement("SELECT DISTINCT end_object_id FROM " + DBTableName.t_connector.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingConnector.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingConnector);

            // Create hash table of elements having at least one tagged value.
            ElementsHavingTag = new DBHashSet<int>("ElementsHavingTag");
            repository.ExecuteSQLStatement("SELECT DISTINCT object_id FROM " + DBTableName.t_objectproperties.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ElementsHavingTag.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ElementsHavingTag);

            // Create hash table of attributes having at least one constraint.
            AttributesHavingConstraint = new DBHashSet<int>("AttributesHavingConstraint");
            // In t_attributeconstraints the attribute is keyed by the column id, not object_id.
            repository.ExecuteSQLStatement("SELECT DISTINCT id FROM " + DBTableName.t_attributeconstraints.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                AttributesHavingConstraint.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(AttributesHavingConstraint);

            // Create hash table of attributes having at least one tagged value.
            AttributesHavingTag = new DBHashSet<int>("AttributesHavingTag");
            // Tag tables key their owner by elementid, even for attribute, operation and connector
            // tags.
            repository.ExecuteSQLStatement("SELECT DISTINCT elementid FROM " + DBTableName.t_attributetag.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                AttributesHavingTag.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(AttributesHavingTag);

            // Create hash table of operations having at least one parameter.
            OperationsHavingParameter = new DBHashSet<int>("OperationsHavingParameter");
            repository.ExecuteSQLStatement("SELECT DISTINCT operationid FROM " + DBTableName.t_operationparams.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                OperationsHavingParameter.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(OperationsHavingParameter);

            // Create hash table of operations having at least one pre-constraint.
            OperationsHavingPreConstraint = new DBHashSet<int>("OperationsHavingPreConstraint");
            repository.ExecuteSQLStatement("SELECT DISTINCT operationid FROM " + DBTableName.t_operationpres.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                OperationsHavingPreConstraint.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(OperationsHavingPreConstraint);

            // Create hash table of operations having at least one post-constraint.
            OperationsHavingPostConstraint = new DBHashSet<int>("OperationsHavingPostConstraint");
            repository.ExecuteSQLStatement("SELECT DISTINCT operationid FROM " + DBTableName.t_operationposts.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                OperationsHavingPostConstraint.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(OperationsHavingPostConstraint);

            // Create hash table of operations having at least one tagged value.
            OperationsHavingTag = new DBHashSet<int>("OperationsHavingTag");
            repository.ExecuteSQLStatement("SELECT DISTINCT elementid FROM " + DBTableName.t_operationtag.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                OperationsHavingTag.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(OperationsHavingTag);

            // Create hash table of connectors having at least one constraint.
            ConnectorsHavingConstraint = new DBHashSet<int>("ConnectorsHavingConstraint");
            repository.ExecuteSQLStatement("SELECT DISTINCT connectorid FROM " + DBTableName.t_connectorconstraint.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ConnectorsHavingConstraint.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ConnectorsHavingConstraint);

            // Create hash table of connectors having at least one tagged value.
            ConnectorsHavingTag = new DBHashSet<int>("ConnectorsHavingTag");
            repository.ExecuteSQLStatement("SELECT DISTINCT elementid FROM " + DBTableName.t_connectortag.ToString(),
                out dt);
            for (Int32 i = 0; i < dt.Rows.Count; i++)
                ConnectorsHavingTag.Add(Int32.Parse(dt.Rows[i][0].ToString()));
            hashSets.Add(ConnectorsHavingTag);

            // All sets are filled before the list is exposed, and none is changed afterwards by
            // this class.
            HashSets = hashSets.AsReadOnly();

            if (log.IsInfoEnabled)
                log.Info("Exiting function");
        } // ...constructor()
    }
}
