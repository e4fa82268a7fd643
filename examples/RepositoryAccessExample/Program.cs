using System;
using RepositoryAccess;

namespace RepositoryAccessExample
{
    /// <summary>
    /// Prints a repository through the library: its type, the models with their packages, elements
    /// and diagrams, the audit records of a position range and the structure and profiler report.
    /// Usage: RepositoryAccessExample.exe "ODBC connection string" [minimum position] [maximum position]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: RepositoryAccessExample.exe \"ODBC connection string\" [minimum position] [maximum position]");
                return 2;
            }
            EAOdbcRepository repository = new EAOdbcRepository();
            // A failed open throws rather than returning false, as the ODBC repository tests show,
            // so the program ends with that exception.
            repository.OpenFile(args[0]);
            Console.WriteLine("Repository type: " + repository.GetRepositoryType());
            foreach (EAPackage model in repository.GetModels())
            {
                PrintPackage(model, "");
            }
            // Missing bounds cover every position, 0 to int.MaxValue; a bound that is not a number
            // makes int.Parse throw.
            int minPosition = args.Length > 1 ? int.Parse(args[1]) : 0;
            int maxPosition = args.Length > 2 ? int.Parse(args[2]) : int.MaxValue;
            Console.WriteLine("Audit records " + minPosition + " to " + maxPosition + ":");
            foreach (EAAuditLogRecord record in repository.GetAuditLogRecords(minPosition, maxPosition))
            {
                // Position arrives as text and is parsed before conversion, so a non-numeric
                // position throws here.
                Console.WriteLine("  " + record.SnapshotID + " " + EAAuditLogRecord.PositionToDatetime(int.Parse(record.Position)) + " by " + record.User + " at " + record.Timestamp);
                foreach (EAAuditLogRecordAffectedRow row in record.AffectedRows)
                {
                    Console.WriteLine("    " + row.ItemType + " " + row.ItemName + " " + row.ItemGUID);
                    foreach (EAAuditLogRecordAffectedColumn column in row.AffectedColumns)
                    {
                        Console.WriteLine("      " + column.Name + ": \"" + column.OldValue + "\" -> \"" + column.NewValue + "\"");
                    }
                }
            }
            // Printed last so the profiler counters include the queries made by everything printed
            // above.
            Console.Write(repository.GetStructureAndProfilerData());
            repository.CloseFile();
            return 0;
        }

        /// <summary>
        /// Elements come first, then diagrams, then child packages, each nesting level indented two
        /// more spaces.
        /// </summary>
        private static void PrintPackage(EAPackage package, string indent)
        {
            // An alias of "" prints nothing after the name.
            Console.WriteLine(indent + (package.IsModel ? "Model " : "Package ") + package.Name + (package.Alias != "" ? " (" + package.Alias + ")" : ""));
            foreach (EAElement element in package.Elements)
            {
                PrintElement(element, indent + "  ");
            }
            foreach (EADiagram diagram in package.Diagrams)
            {
                PrintDiagram(diagram, indent + "  ");
            }
            foreach (EAPackage child in package.Packages)
            {
                PrintPackage(child, indent + "  ");
            }
        }

        /// <summary>
        /// Order within an element: attributes, operations, its own constraints and tags,
        /// scenarios, connectors, diagrams, then nested elements, recursively.
        /// </summary>
        private static void PrintElement(EAElement element, string indent)
        {
            Console.WriteLine(indent + element.Type + " " + element.Name + ": " + element.Notes);
            foreach (EAAttribute attribute in element.Attributes)
            {
                Console.WriteLine(indent + "  attribute " + attribute.Name + " : " + attribute.Type);
                PrintConstraintsAndTags(attribute.Constraints, attribute.Tags, indent + "    ");
            }
            foreach (EAOperation operation in element.Operations)
            {
                Console.WriteLine(indent + "  operation " + operation.Name + "() : " + operation.ReturnType);
                foreach (EAParameter parameter in operation.Parameters)
                {
                    // Bounds print as [lower..upper], for example [0..1].
                    Console.WriteLine(indent + "    parameter " + parameter.Kind + " " + parameter.Name + " : " + parameter.Type + " [" + parameter.LowerBound + ".." + parameter.UpperBound + "]");
                }
                PrintConstraintsAndTags(operation.Constraints, operation.Tags, indent + "    ");
            }
            PrintConstraintsAndTags(element.Constraints, element.Tags, indent + "  ");
            foreach (EAScenario scenario in element.Scenarios)
            {
                Console.WriteLine(indent + "  scenario " + scenario.Name + " (" + scenario.Type + ", basic path " + scenario.BasicPathName + ")");
                foreach (EAScenarioStep step in scenario.Steps)
                {
                    Console.WriteLine(indent + "    " + step.Level + ". " + step.Action);
                }
            }
            foreach (EAConnector connector in element.Connectors)
            {
                Console.WriteLine(indent + "  connector " + connector.Type + " " + connector.Name + (connector.Alias != "" ? " (" + connector.Alias + ")" : ""));
                foreach (EAConnectorEnd end in connector.ConnectorEnds)
                {
                    Console.WriteLine(indent + "    end " + end.Name + " " + end.Role + " " + end.Cardinality + " " + end.EndVisibility);
                }
                PrintConstraintsAndTags(connector.Constraints, connector.Tags, indent + "    ");
            }
            foreach (EADiagram diagram in element.Diagrams)
            {
                PrintDiagram(diagram, indent + "  ");
            }
            foreach (EAElement child in element.Elements)
            {
                PrintElement(child, indent + "  ");
            }
        }

        /// <summary>
        /// All constraints print before any tag, at the same indent.
        /// </summary>
        private static void PrintConstraintsAndTags(System.Collections.Generic.IReadOnlyList<EAConstraint> constraints, System.Collections.Generic.IReadOnlyList<EATag> tags, string indent)
        {
            foreach (EAConstraint constraint in constraints)
            {
                Console.WriteLine(indent + "constraint " + constraint.Type + " " + constraint.Name);
            }
            foreach (EATag tag in tags)
            {
                Console.WriteLine(indent + "tag " + tag.Name + " = " + tag.Value);
            }
        }

        private static void PrintDiagram(EADiagram diagram, string indent)
        {
            Console.WriteLine(indent + "diagram " + diagram.Name + " (" + diagram.Type + ")");
            foreach (EADiagramObject diagramObject in diagram.DiagramObjects)
            {
                // Corners print as left,top to right,bottom.
                Console.WriteLine(indent + "  " + diagramObject.Name + " at " + diagramObject.Left + "," + diagramObject.Top + " to " + diagramObject.Right + "," + diagramObject.Bottom);
            }
        }
    }
}
