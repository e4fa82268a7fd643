using System;
using System.Linq;
using Xunit;

namespace RepositoryAccess.Tests
{
    public class OdbcRepositoryTests
    {
        [Fact]
        public void OpenFileProbesAndReadsTheModels()
        {
            EAOdbcRepository repository = Sample.OpenOdbc();
            Assert.Equal(EARepositoryType.POSTGRES, repository.GetRepositoryType());
            Assert.True(repository.IsConnected());
            Assert.Equal(new[] { "Sales Model", "Archive Model" }, repository.GetModels().Select(m => m.Name));
            repository.CloseFile();
        }

        [Fact]
        public void FailedOpenEmptiesTheConnectionStringAndRethrows()
        {
            EAOdbcRepository repository = new EAOdbcRepository();
            // Prefixing the database name with "missing" should name no database, so OpenFile
            // throws instead of returning false.
            Assert.ThrowsAny<Exception>(() => repository.OpenFile(Sample.ConnectionString.Replace("Database=", "Database=missing")));
            Assert.Equal("", repository.ConnectionString);
            // After a failed open nothing is connected, so reading models throws.
            Assert.Throws<InvalidOperationException>(() => repository.GetModels());
        }
    }
}
