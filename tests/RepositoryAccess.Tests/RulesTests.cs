/*
 * Pins down behaviour of the repository library that its jobs depend on: string-to-bool parsing,
 * per-engine SQL fragments, HTML rendering of notes, connector end properties, audit log
 * positions, row loading errors and the ToString fallback. Some tests need the sample repository
 * reached through REPOSITORY_ODBC, and the note test runs once over ODBC and once through the
 * interop wrapper. The others build a FakeRepository for a chosen engine type and set its Schema
 * or Result to pick the case under test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RepositoryAccess.Tests
{
    /// <summary>
    /// The rules that the library's jobs rest on.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void StringToBool()
        {
            // "-1" counts as true just like "1", and upper-case "TRUE" is accepted.
            Assert.All(new[] { "1", "-1", "true", "TRUE" }, v => Assert.True(EARepository.StringToBool(v)));
            // "yes" and the empty string are false, not errors; only null throws.
            Assert.All(new[] { "0", "", "yes" }, v => Assert.False(EARepository.StringToBool(v)));
            Assert.Throws<ArgumentNullException>(() => EARepository.StringToBool(null));
        }

        [Fact]
        public void DatabaseFunctionsOnPostgres()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            DatabaseFunctions functions = new DatabaseFunctions(repository);
            // The reserved word comes back quoted and in the schema's lower-case spelling, though
            // it was asked for in upper case.
            Assert.Equal("\"constraint\"", functions.EscapeColumnName(DBTableName.t_objectconstraint, "CONSTRAINT"));
            // On this path an unknown column raises ArgumentException, while the Oracle case below
            // raises KeyNotFoundException.
            Assert.Throws<ArgumentException>(() => functions.EscapeColumnName(DBTableName.t_object, "missing"));
            Assert.Equal("COALESCE(tpos,32767)", functions.Coalesce("tpos", 32767));
            Assert.Equal("CHAR_LENGTH(x)", functions.StringLength("x"));
        }

        [Fact]
        public void DatabaseFunctionsPerEngine()
        {
            // The schema's own spelling is kept, and names are matched ignoring case and blanks.
            Assert.Equal("`Note`", new FakeRepository(EARepositoryType.MYSQL).Functions.EscapeColumnName(DBTableName.t_object, "note"));
            // Oracle quotes with double quotes, MySQL with backticks.
            Assert.Equal("\"Name\"", new FakeRepository(EARepositoryType.ORACLE).Functions.EscapeColumnName(DBTableName.t_object, "NAME"));
            Assert.Throws<KeyNotFoundException>(() => new FakeRepository(EARepositoryType.ORACLE).Functions.EscapeColumnName(DBTableName.t_package, "name"));

            DatabaseFunctions sqlServer = new FakeRepository(EARepositoryType.SQLSVR).Functions;
            // SQL Server hands an unknown column back unquoted instead of throwing.
            Assert.Equal("unknown", sqlServer.EscapeColumnName(DBTableName.t_package, "unknown"));
            Assert.Equal("IIF(x IS NULL,0,x)", sqlServer.Coalesce("x", 0));
            Assert.Equal("LEN(x)", sqlServer.StringLength("x"));
            Assert.Equal("LENGTH(x)", new FakeRepository(EARepositoryType.SL3).Functions.StringLength("x"));
            Assert.Equal("LEN(x)", new FakeRepository(EARepositoryType.ACCESS2007).Functions.StringLength("x"));

            // An ASA repository fails as soon as it is constructed.
            Assert.Throws<NotImplementedException>(() => new FakeRepository(EARepositoryType.ASA));
            FakeRepository empty = new FakeRepository(EARepositoryType.SQLSVR) { Schema = FakeRepository.Table(2) };
            // Assert.Throws matches the exact type, so this requires a plain Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => new DatabaseFunctions(empty));
        }

        /// <summary>
        /// Both kinds must give identical HTML.
        /// </summary>
        [Theory]
        [InlineData("odbc")]
        [InlineData("interop")]
        public void NotesHtml(string kind)
        {
            EARepository repository = Sample.Open(kind);
            string notes = "Fish &amp; chips <b>a  b</b>\n<ul>\n  <li>one & two</li>\n</ul>\nlast";
            string nl = Environment.NewLine;
            // Double spaces become &nbsp;&nbsp;, and a bare & is escaped while an existing &amp;
            // is left alone. A line ending in text gains <br />, but lines around list tags do
            // not, indentation before <li> is dropped, and lines are joined with
            // Environment.NewLine.
            Assert.Equal("Fish &amp; chips <b>a&nbsp;&nbsp;b</b><br />" + nl + "<ul>" + nl + "<li>one &amp; two</li>" + nl + "</ul>" + nl + "last",
                         repository.GetFormatFromField(EAFieldFormat.HTML, notes));
            Assert.Equal("", repository.GetFormatFromField(EAFieldFormat.HTML, ""));
            Assert.Throws<ArgumentNullException>(() => repository.GetFormatFromField(EAFieldFormat.HTML, null));
        }

        [Fact]
        public void ConnectorEndsChooseTheirSideAndReadTheStyleFlags()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            EAConnector places = Sample.Customer(repository).Connectors.Single();
            // Index 0 is taken as the source end and index 1 as the target end.
            EAConnectorEnd source = places.ConnectorEnds[0];
            EAConnectorEnd target = places.ConnectorEnds[1];
            Assert.Equal(new[] { "buyer", "1", "Private", "Non-Navigable" }, new[] { source.Role, source.Cardinality, source.EndVisibility, source.Navigability });
            Assert.Equal(new[] { "orders", "0..*", "Public", "Navigable" }, new[] { target.Role, target.Cardinality, target.EndVisibility, target.Navigability });
            // The style flags are read as the strings "True" and "False", not as bools.
            Assert.Equal(new[] { "False", "False", "False", "False" }, new[] { source.AllowDuplicates, source.Derived, source.DerivedUnion, source.Owned });
            Assert.Equal(new[] { "True", "True", "True", "True" }, new[] { target.AllowDuplicates, target.Derived, target.DerivedUnion, target.Owned });
            Assert.False(source.IsNavigable);
            Assert.True(target.IsNavigable);

            // A connector without style entries and alias gives the defaults.
            EAConnector uses = repository.GetPackageByID(5).Elements[0].Connectors.Single();
            Assert.Equal("", uses.Alias);
            // With no style entries the flags default to "False" and Navigability to the empty
            // string.
            Assert.Equal(new[] { "False", "False", "False", "False", "" }, new[] { uses.ConnectorEnds[0].AllowDuplicates, uses.ConnectorEnds[0].Derived, uses.ConnectorEnds[0].DerivedUnion, uses.ConnectorEnds[0].Owned, uses.ConnectorEnds[0].Navigability });

            // A connector from an element to itself has a source and a target end.
            EAConnector replaces = repository.GetPackageByID(4).Elements.Single(e => e.Name == "OrderLine").Connectors.Single();
            // Even though both ends sit on the same element, each keeps its own role, cardinality,
            // visibility and flags.
            Assert.Equal(new[] { "replacement 0..1 Public Non-Navigable False", "original 1 Private Navigable True" },
                         replaces.ConnectorEnds.Select(e => e.Role + " " + e.Cardinality + " " + e.EndVisibility + " " + e.Navigability + " " + e.Owned));
        }

        [Fact]
        public void AuditLogPositions()
        {
            // The part before the last three digits counts whole days from the epoch. The last
            // three digits give the time of day in thousandths, so 18:00, which is 0.75 of a day,
            // gives 750.
            Assert.Equal(new DateTime(2026, 11, 2, 18, 0, 0), EAAuditLogRecord.PositionToDatetime(46328750));
            Assert.Equal(46328750, EAAuditLogRecord.DatetimeToPosition(new DateTime(2026, 11, 2, 18, 0, 0)));
            // Just before midnight the fraction rounds to 1000 and is clamped to 999.
            Assert.Equal(46328999, EAAuditLogRecord.DatetimeToPosition(new DateTime(2026, 11, 2, 23, 59, 59)));
            // The epoch is the earliest date.
            Assert.Equal(0, EAAuditLogRecord.DatetimeToPosition(new DateTime(1899, 12, 30)));
            // A day before the epoch and a month before it are both rejected.
            Assert.Throws<ArgumentException>(() => EAAuditLogRecord.DatetimeToPosition(new DateTime(1899, 12, 29)));
            Assert.Throws<ArgumentException>(() => EAAuditLogRecord.DatetimeToPosition(new DateTime(1899, 11, 30)));
        }

        [Fact]
        public void GetItemsErrorPaths()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            Assert.Empty(repository.GetItems(typeof(EAPackage), repository, "WHERE package_id=999", ""));
            // The trailing true makes an empty result an error whose message contains "is empty";
            // without it the same query gives an empty list.
            Exception empty = Assert.Throws<Exception>(() => repository.GetItems(typeof(EAPackage), repository, "WHERE package_id=999", "", true));
            Assert.Contains("is empty", empty.Message);

            FakeRepository fake = new FakeRepository(EARepositoryType.SQLSVR);
            fake.Result = FakeRepository.Table(11, "", "LOG", "1", "t_object", "", "UPDATE", "", "", "", "", "");
            // This row makes EAAuditLogRecord loading raise ArgumentException, while the shorter
            // row below raises a plain Exception.
            Assert.Throws<ArgumentException>(() => fake.GetItems(typeof(EAAuditLogRecord), fake, "", ""));
            fake.Result = FakeRepository.Table(2, "L1", "LOG");
            Assert.Throws<Exception>(() => fake.GetItems(typeof(EAAuditLogRecord), fake, "", ""));
        }

        private class Unnamed : RepositoryItem
        {
            internal Unnamed(EARepository repository) : base(repository) { }
            /// <summary>
            /// Name exists but returns null, which drives the fallback in the next test.
            /// </summary>
            public string Name => null;
        }

        [Fact]
        public void ToStringFallsBackToTheTypeNameWithoutAName()
        {
            // Type.ToString gives the full nested name, RepositoryAccess.Tests.RulesTests+Unnamed.
            Assert.Equal(typeof(Unnamed).ToString(), new Unnamed(new FakeRepository(EARepositoryType.SQLSVR)).ToString());
        }
    }
}
