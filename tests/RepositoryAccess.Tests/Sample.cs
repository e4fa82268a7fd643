using System;
using RepositoryAccess;

namespace RepositoryAccess.Tests
{
    /// <summary>
    /// The sample repository that stubs/repository/start.sh starts; its ODBC connection string
    /// comes from the REPOSITORY_ODBC setting.
    /// </summary>
    internal static class Sample
    {
        internal static string ConnectionString
        {
            get
            {
                string connectionString = Environment.GetEnvironmentVariable("REPOSITORY_ODBC");
                if (string.IsNullOrEmpty(connectionString)) { throw new InvalidOperationException("REPOSITORY_ODBC is not set: start stubs/repository/start.sh first."); }
                return connectionString;
            }
        }

        internal static EAOdbcRepository OpenOdbc()
        {
            EAOdbcRepository repository = new EAOdbcRepository();
            repository.OpenFile(ConnectionString);
            return repository;
        }
    }
}
