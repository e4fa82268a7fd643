using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RepositoryAccess.Tests
{
    /// <summary>
    /// The library's jobs on the sample repository, through its public calls.
    /// </summary>
    public class RepositoryJobsTests
    {
        /// <summary>
        /// A model has no element behind it, so its Element is null and its Alias is empty. An
        /// ordinary package takes its type and alias from its own element. Lookups by an unknown ID
        /// or GUID give null rather than throwing.
        /// </summary>
        [Fact]
        public void ModelsAndPackages()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            EAPackage model = repository.GetModels()[0];
            Assert.True(model.IsModel);
            Assert.Null(model.Element);
            Assert.Equal("", model.Alias);
            Assert.Equal(new[] { "Domain", "Use Cases" }, model.Packages.Select(p => p.Name));

            EAPackage domain = repository.GetPackageByGUID("{A0000001-0000-4000-8000-000000000003}");
            Assert.Equal("Domain", repository.GetPackageByID(3).Name);
            Assert.False(domain.IsModel);
            Assert.Equal("Package", domain.Element.Type);
            Assert.Equal("DOM", domain.Alias);
            Assert.Equal(new[] { "Customer" }, domain.Elements.Select(e => e.Name));
            Assert.Equal(new[] { "Domain Overview" }, domain.Diagrams.Select(d => d.Name));
            Assert.Equal(new[] { "Orders" }, domain.Packages.Select(p => p.Name));
            // Orders has no diagram, so Diagrams is an empty list, not null.
            Assert.Empty(domain.Packages[0].Diagrams);
            Assert.Null(repository.GetPackageByID(999));
            Assert.Null(repository.GetPackageByGUID("{missing}"));
        }

        /// <summary>
        /// Diagrams holds only the diagrams the element owns. PresentationDiagrams also lists
        /// Domain Overview, which shows Order but is owned by package 3.
        /// </summary>
        [Fact]
        public void Elements()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            EAElement order = repository.GetPackageByID(4).Elements.Single(e => e.Name == "Order");
            Assert.Equal(new[] { "Status" }, order.Elements.Select(e => e.Name));
            Assert.Equal(new[] { "Order Structure" }, order.Diagrams.Select(d => d.Name));
            Assert.Equal(new[] { "Domain Overview", "Order Structure" }, order.PresentationDiagrams.Select(d => d.Name));

            EAElement customer = Sample.Customer(repository);
            EAAttribute name = customer.Attributes[0];
            Assert.Equal(new[] { "name", "id" }, customer.Attributes.Select(a => a.Name));
            Assert.Equal("not empty", name.Constraints.Single().Name);
            Assert.Equal("NAME", name.Tags.Single().Value);
            Assert.Empty(customer.Attributes[1].Constraints);

            EAOperation placeOrder = customer.Operations[0];
            EAParameter items = placeOrder.Parameters[0];
            EAParameter note = placeOrder.Parameters[1];
            // Bounds and flags come back as strings: an unset bound is the empty string and an
            // unset flag is "False", not null.
            Assert.Equal(new[] { "1", "*", "True", "True" }, new[] { items.LowerBound, items.UpperBound, items.IsOrdered, items.AllowDuplicates });
            Assert.Equal(new[] { "", "", "False", "False" }, new[] { note.LowerBound, note.UpperBound, note.IsOrdered, note.AllowDuplicates });
            // Type holds the full word, as Pre-condition. AdditionalInfo holds the lower-case form
            // for this operation constraint, and Approved for the element constraint below.
            Assert.Equal(new[] { "Pre-condition customer is active", "Post-condition order is created" }, placeOrder.Constraints.Select(c => c.Type + " " + c.Name));
            Assert.Equal("pre-condition", placeOrder.Constraints[0].AdditionalInfo);
            Assert.Equal("transactional", placeOrder.Tags.Single().Name);

            Assert.Equal(new[] { "unique id", "has name" }, customer.Constraints.Select(c => c.Name));
            Assert.Equal("Approved", customer.Constraints[0].AdditionalInfo);
            Assert.Equal(new[] { "owner", "table" }, customer.Tags.Select(t => t.Name));

            EAConnector places = customer.Connectors.Single();
            Assert.Equal("CustOrders", places.Alias);
            // The source end comes first and the target second, each named after its element.
            Assert.Equal(new[] { "Customer", "Order" }, places.ConnectorEnds.Select(e => e.Name));
            Assert.Equal("at most 10 open orders", places.Constraints.Single().Name);
            Assert.Equal("delete", places.Tags.Single().Value);
        }

        [Fact]
        public void Scenarios()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            EAElement useCase = repository.GetPackageByID(5).Elements.Single(e => e.Name == "Place Order");
            EAScenario basicPath = useCase.Scenarios[0];
            EAScenario alternate = useCase.Scenarios[1];
            Assert.Equal(new[] { "1", "2", "3" }, basicPath.Steps.Select(s => s.Level));
            Assert.Equal("System checks the stock", basicPath.Steps[1].Action);
            Assert.Equal(basicPath.GUID, basicPath.Steps[1].ScenarioGUID);
            Assert.Equal(new[] { "Basic Path", "", "" }, new[] { basicPath.BasicPathName, basicPath.BasicPathBranchLevel, basicPath.BasicPathMergeLevel });
            Assert.Equal(new[] { "Basic Path", "2", "3" }, new[] { alternate.BasicPathName, alternate.BasicPathBranchLevel, alternate.BasicPathMergeLevel });
        }

        /// <summary>
        /// Top is the smaller number here: Top 40 and Bottom 160 give a height of 120, and Right
        /// 450 minus Left 300 gives a width of 150.
        /// </summary>
        [Fact]
        public void DiagramObjectsFlipTopAndBottom()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            EADiagram diagram = repository.GetPackageByID(3).Diagrams[0];
            Assert.Equal("Logical", diagram.Type);
            EADiagramObject order = diagram.DiagramObjects[1];
            Assert.Equal(new[] { "Customer", "Order" }, diagram.DiagramObjects.Select(o => o.Name));
            Assert.Equal(new[] { "300", "40", "450", "160" }, new[] { order.Left, order.Top, order.Right, order.Bottom });
        }

        /// <summary>
        /// Through ODBC, Notes is the stored markup as it is. Through interop, tags are removed and
        /// entities decoded, but the double blank stays. NotesHtml is the same for both and turns
        /// both blanks into &amp;nbsp;.
        /// </summary>
        [Theory]
        [InlineData("odbc", "<b>Buyer</b> of the shop &amp; its  partners")]
        [InlineData("interop", "Buyer of the shop & its  partners")]
        public void Notes(string kind, string text)
        {
            EARepository repository = Sample.Open(kind);
            EAElement customer = Sample.Customer(repository);
            Assert.Equal(text, customer.Notes);
            Assert.Equal("<b>Buyer</b> of the shop &amp; its&nbsp;&nbsp;partners", customer.NotesHtml);
            // A package element without notes gives the empty string, not null.
            Assert.Equal("", repository.GetPackageByID(4).Element.Notes);
        }

        /// <summary>
        /// The first record sits exactly at the lower position, so that end of the range is
        /// included.
        /// </summary>
        [Fact]
        public void AuditLogRecords()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            int from = EAAuditLogRecord.DatetimeToPosition(new DateTime(2026, 11, 2, 9, 0, 0));
            int to = EAAuditLogRecord.DatetimeToPosition(new DateTime(2026, 11, 3, 18, 0, 0));
            var records = repository.GetAuditLogRecords(from, to);
            Assert.Equal(new[] { "L9", "L10", "L11" }, records.Select(r => r.SnapshotID));
            EAAuditLogRecord record = records[0];
            Assert.Equal("alice", record.User);
            Assert.Equal("2026-11-02 09:00:00", record.Timestamp);
            EAAuditLogRecordAffectedRow row = record.AffectedRows.Single();
            Assert.Equal(new[] { "Customer", "{A0000001-0000-4000-8000-000000000010}", "Class" }, new[] { row.ItemName, row.ItemGUID, row.ItemType });
            // An empty old value still joins in, so the Note line has a double blank.
            Assert.Equal(new[] { "Name Client Customer", "Note  Buyer of the shop" }, row.AffectedColumns.Select(c => c.Name + " " + c.OldValue + " " + c.NewValue));
            Assert.StartsWith("<metadata>", record.BinContent2);
        }

        /// <summary>
        /// After GetModels alone, GetItems has run once and two packages have children: the model
        /// and Domain. A stopwatch that never ran prints dashes instead of numbers.
        /// </summary>
        [Fact]
        public void StructureAndProfilerReport()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            repository.GetModels();
            string report = repository.GetStructureAndProfilerData();
            Assert.Matches(@"\nPackagesHavingChildPackage +\| +2 ", report);
            Assert.Matches(@"\nGetItemsStopwatch +\| +1 ", report);
            Assert.Matches(@"\nExecuteSQLStatementStopwatch +\| +\d+ ", report);
            Assert.Matches(@"\nGetDiagramImageStopwatch +\| +- +- +-", report);
        }

        [Theory]
        [InlineData("odbc")]
        [InlineData("interop")]
        public void ExecuteSQLStatementGivesStrings(string kind)
        {
            EARepository repository = Sample.Open(kind);
            DataTable table;
            // Every column is typed as string, the ID included, and the missing note of Use Cases
            // reads as the empty string.
            repository.ExecuteSQLStatement("SELECT package_id, name, notes FROM t_package WHERE parent_id=1 ORDER BY tpos", out table);
            Assert.Equal(new[] { "package_id", "name", "notes" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.All(table.Columns.Cast<DataColumn>(), c => Assert.Equal(typeof(string), c.DataType));
            Assert.Equal(new object[] { "3", "Domain", "Business objects" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "5", "Use Cases", "" }, table.Rows[1].ItemArray);
        }
    }
}
