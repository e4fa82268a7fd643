using System;
using System.Linq;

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

        /// <summary>
        /// The EA stand-in opened on the sample repository, wrapped as the host's repository.
        /// </summary>
        internal static EAInteropRepository OpenInterop()
        {
            EA.Repository host = new EA.Repository();
            host.OpenFile(ConnectionString);
            return new EAInteropRepository(host);
        }

        internal static EARepository Open(string kind)
        {
            return kind == "odbc" ? (EARepository)OpenOdbc() : OpenInterop();
        }

        /// <summary>
        /// The class Customer in the package Domain.
        /// </summary>
        internal static EAElement Customer(EARepository repository)
        {
            return repository.GetPackageByID(3).Elements.Single(e => e.Name == "Customer");
        }
    }
}
