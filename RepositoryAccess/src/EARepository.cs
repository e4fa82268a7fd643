using log4net;
using ProgramProfiling;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace RepositoryAccess
{
    /// <summary>
    /// Base for the engine-specific repositories. Subclasses supply the connection, SQL execution
    /// and field formatting; this class builds item queries and keeps cache and timing figures.
    /// </summary>
    public abstract class EARepository
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Read by the structure report, which enumerates its hash sets; a subclass must set it
        /// before GetStructureAndProfilerData is called.
        /// </summary>
        protected internal DatabaseHashTable DBHashTable { get; protected set; } = null;
        /// <summary>
        /// Supplies engine-specific SQL pieces such as column escaping and string length; GetItems
        /// and GetAuditLogRecords depend on it being set.
        /// </summary>
        protected internal DatabaseFunctions DBFunctions { get; protected set; } = null;


        // The derived classes should set the ConnectionString member in their constructor
        public abstract string ConnectionString { get; }

        /// <summary>
        /// Stopwatches stay null until first used, so the report prints "-" for any that never ran.
        /// </summary>
        protected ProfilerStopwatch GetDiagramImageStopwatch;
        protected ProfilerStopwatch GetItemsStopwatch;
        protected ProfilerStopwatch ExecuteSQLStatementStopwatch;


        /// <summary>
        /// Checks if the repository is connected.
        /// </summary>
        /// <returns>If the method fails to read the models then it returns false,
        /// otherwise it returns true.</returns>
        [SuppressMessage("Performance", "CA1806:Do not ignore method results", Justification = "Intentional")]
        public bool IsConnected()
        {
            try
            {
                // Reading the models is used as a connectivity probe; any exception, not only
                // connection errors, makes this return false.
                GetModels();
            }
            catch
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Gets the repository type.
        /// </summary>
        public abstract EARepositoryType GetRepositoryType();

        
        /// <summary>
        /// Gets a string containing information about the internal database structure, number of queries 
        /// and number of hits in the database cache, as well as profiling data collected from
        /// various functions. The information is intended to be printed by a component with monospaced
        /// font style.
        /// </summary>
        public string GetStructureAndProfilerData()
        {
            // Every public entry point refuses an empty connection string before touching the
            // database.
            if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }

            StringBuilder result = new StringBuilder();

            result.AppendLine("--------------------------------------------------------------------------------------------------------------------------------");
            result.AppendLine(this.ToString() + " connection string: " + ConnectionString);
            result.AppendLine("--------------------------------------------------------------------------------------------------------------------------------");
            result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "Hashset name", "Number of items", "Number of queries", "Number of hits"));
            result.AppendLine("--------------------------------------------------------------------------------------------------------------------------------");

            int totalItems = 0;
            int totalQueries = 0;
            int totalHits = 0;
            // The "*" summary row sums all hash sets first, so it is printed above the per-set
            // rows.
            for (int i = 0; i < DBHashTable.HashSets.Count; i++)
            {
                totalItems += DBHashTable.HashSets[i].NumberOfItems;
                totalQueries += DBHashTable.HashSets[i].NumberOfQueries;
                totalHits += DBHashTable.HashSets[i].NumberOfHits;
            }
            result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "*", totalItems, totalQueries, totalHits));

            for (int i = 0; i < DBHashTable.HashSets.Count; i++)
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", DBHashTable.HashSets[i].Name,
                                                                              DBHashTable.HashSets[i].NumberOfItems,
                                                                              DBHashTable.HashSets[i].NumberOfQueries,
                                                                              DBHashTable.HashSets[i].NumberOfHits));
            }

            result.AppendLine("--------------------------------------------------------------------------------------------------------------------------------");
            result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "Stopwatch name", "Number of calls", "Total execution time", "Execution time per call"));
            result.AppendLine("--------------------------------------------------------------------------------------------------------------------------------");

            if (GetDiagramImageStopwatch != null)
            {
                // ElapsedMillisecondsPerCall divides by NumberOfCalls; a non-null stopwatch here
                // has always been started at least once.
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "GetDiagramImageStopwatch",
                                                                              GetDiagramImageStopwatch.NumberOfCalls,
                                                                              GetDiagramImageStopwatch.ElapsedMilliseconds,
                                                                              GetDiagramImageStopwatch.ElapsedMillisecondsPerCall));
            }
            else
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "GetDiagramImageStopwatch", "-", "-", "-"));
            }

            if (GetItemsStopwatch != null)
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "GetItemsStopwatch",
                                                                              GetItemsStopwatch.NumberOfCalls,
                                                                              GetItemsStopwatch.ElapsedMilliseconds,
                                                                              GetItemsStopwatch.ElapsedMillisecondsPerCall));
            }
            else
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "GetItemsStopwatch", "-", "-", "-"));
            }

            if (ExecuteSQLStatementStopwatch != null)
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "ExecuteSQLStatementStopwatch",
                                                                              ExecuteSQLStatementStopwatch.NumberOfCalls,
                                                                              ExecuteSQLStatementStopwatch.ElapsedMilliseconds,
                                                                              ExecuteSQLStatementStopwatch.ElapsedMillisecondsPerCall));
            }
            else
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", "ExecuteSQLStatementStopwatch", "-", "-", "-"));
            }

            return result.ToString();
        }



        /// <summary>
        /// Gets items from the repository. Each returned item is in fact an instance of a class deriving from the
        /// RepositoryItem class and the items will be of the same type as the passed in type. This 
        /// function makes inspection of the properties of the passed in type and reads the appropriate data from 
        /// the repository. Any properties in the type with no data source specified (i.e. no DataSource attribute 
        /// in place) will be ignored.
        /// </summary>
        /// <param name="classType">The type of items to return. This type must derive from the 
        /// RepositoryItem class.</param>
        /// <param name="ctorParam">Constructor parameter for the constructor of the instances to be created.</param>
        /// <param name="whereClause">The where clause to use in the query.</param>
        /// <param name="orderByClause">The order by clause to use in the query.</param>
        /// <param name="assertNonEmptyList">If set to true this parameter makes the function throw an exception 
        /// if no items are retrieved. Default value is set to false.</param>
        /// <returns>A List of item instances.</returns>
        internal List<object> GetItems(Type classType, object ctorParam, string whereClause, string orderByClause,
                                       bool assertNonEmptyList = false)
        {
            // Created lazily on the first call so the report can tell unused stopwatches apart.
            if (GetItemsStopwatch == null)
            {
                GetItemsStopwatch = new ProfilerStopwatch();
            }
            // Stopped in the finally below, so a call that throws does not leave it running.
            GetItemsStopwatch.Start();
            try
            {
                log.Info("Entering function");

                if (classType == null) { throw new ArgumentNullException("type"); }
                if (whereClause == null) { throw new ArgumentNullException("whereClause"); }
                if (orderByClause == null) { throw new ArgumentNullException("orderByClause"); }
                if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }

                HashSet<DBTableName> tableNames;
                // Table names come only from plain column properties; sub-query properties add no
                // table to the FROM list.
                IReadOnlyList<PropertyInfo> properties = RepositoryItem.GetDataSourceProperties(classType, out tableNames);
                if (properties.Count == 0)
                {
                    throw new ArgumentException("The type \"" + classType.Name + "\" has no processable properties.");
                }

                StringBuilder query = new StringBuilder("SELECT ", 1024);
                // Select columns follow the property order, and that order later maps column i to
                // property i when filling objects.
                for (int i = 0; i < properties.Count; i++)
                {
                    DataSource dataSource = (DataSource)properties[i].GetCustomAttribute(typeof(DataSource));

                    if (i > 0) { query.Append(","); }

                    if (dataSource.SubQuery == null)
                    {
                        query.Append(dataSource.TableName.ToString() + "." + DBFunctions.EscapeColumnName(dataSource.TableName, dataSource.ColumnName));
                    }
                    else
                    {
                        // A sub-query column is aliased to its ColumnName so the result table still
                        // has one column per property.
                        query.Append(dataSource.SubQuery + " AS " + dataSource.ColumnName);
                    }
                }
                query.Append(" FROM ");

                int tblCounter = 0;
                foreach (DBTableName tableName in tableNames)
                {
                    if (tblCounter > 0) { query.Append(","); }
                    // Each table gets a positional alias, e.g. t_object becomes "t_object t_0" and
                    // t_package "t_package t_1".
                    query.Append(tableName.ToString() + " t_" + tblCounter.ToString());
                    ++tblCounter;
                }
                // whereClause and orderByClause are inserted verbatim, so callers must supply the
                // WHERE and ORDER BY keywords themselves.
                query.Append(" " + whereClause + " " + orderByClause);

                tblCounter = 0;
                // Runs after the WHERE and ORDER BY text is appended so that "table." prefixes written
                // by callers are rewritten to the aliases too. The replace covers the whole query
                // text, sub-queries included.
                foreach (DBTableName tableName in tableNames)
                {
                    query.Replace(tableName.ToString() + ".", "t_" + tblCounter.ToString() + ".");
                    tblCounter++;
                }

                DataTable table;
                ExecuteSQLStatement(query.ToString(), out table);
                // With assertNonEmptyList false, an empty result gives an empty list, not an
                // exception.
                if (assertNonEmptyList == true && table.Rows.Count == 0)
                {
                    throw new Exception("The returned item table for type \"" + classType.Name + "\"" +
                                        " is empty when it shouldn't.");
                }

                List<object> result = new List<object>();

                // Place in the result list as many objects as we have rows in the returned data table
                if (table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        object[] constructorParams = new object[] { ctorParam };
                        // ctorParam must be non-null because its runtime type selects the non-public
                        // one-argument constructor, e.g. EAScenario(EAElement).
                        Type[] constructorParamTypes = new Type[] { ctorParam.GetType() };
                        object newItem = classType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, constructorParamTypes, null).Invoke(constructorParams);
                        result.Add(newItem);
                    }
                }

                // Go through the property/column pairs by rows and fill in the object values for all data source properties
                if (table.Rows.Count > 0)
                {
                    // Checked only when rows exist, since an empty table produces no objects to fill.
                    if (table.Columns.Count != properties.Count)
                    {
                        throw new Exception("Unexpected column count in the returned table. Expected " + "\"" + properties.Count.ToString() + "\"" +
                                            ", but got " + "\"" + table.Columns.Count.ToString() + "\"" + ".");
                    }
                    for (int i = 0; i < properties.Count; i++)
                    {
                        DataSource dataSource = (DataSource)properties[i].GetCustomAttribute(typeof(DataSource));

                        for (int j = 0; j < table.Rows.Count; j++)
                        {
                            // An empty value in a unique-key column makes the whole call fail, not
                            // just that row.
                            if (dataSource.UniqueKey == true && table.Rows[j][i].ToString() == "")
                            {
                                throw new ArgumentException("Unique key column for type \"" + classType.Name + "\"" +
                                                    " has an empty value.");
                            }

                            // Every cell goes through ToString, so non-bool properties must be
                            // strings; DBNull becomes "".
                            if (properties[i].PropertyType == typeof(bool))
                            {
                                properties[i].SetValue(result[j], StringToBool(table.Rows[j][i].ToString()));
                            }
                            else
                            {
                                properties[i].SetValue(result[j], table.Rows[j][i].ToString());
                            }   
                        }
                    }
                }

                return result;
            }
            finally
            {
                GetItemsStopwatch.Stop();
            }
        }


        /// <summary>
        /// Reads all models in the repository.
        /// </summary>
        /// <returns>A ReadOnlyCollection with all models in the repository where each item is of type EAPackage.</returns>
        public IReadOnlyList<EAPackage> GetModels()
        {
            log.Info("Entering function");

            if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }

            return EAPackage.GetModels(this).AsReadOnly();
        }


        /// <summary>
        /// A function that converts a string into a boolean value. The exact string representation can vary depending on
        /// repository type.
        /// </summary>
        /// <param name="value">String to convert to bool.</param>
        /// <returns>If the string represents a true value then true is returned, otherwise false is returned.</returns>
        internal static bool StringToBool(string value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }

            // Accepts "1", "-1" or any casing of "true"; anything else, "" included, is false.
            if (value == "1" || value == "-1" || value.ToLower() == "true")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Reads the package with the given ID.
        /// </summary>
        /// <param name="id">The package id for which to make the query.</param>
        /// <returns>An instance of an EAPackage object representing the package in the repository with the given id.</returns>
        public EAPackage GetPackageByID(int id)
        {
            log.Info("Entering function");

            if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }

            return EAPackage.GetPackageByID(this, id);
        }


        /// <summary>
        /// Reads the package with the given GUID.
        /// </summary>
        /// <param name="guid">The package GUID for which to make the query.</param>
        /// <returns>An instance of an EAPackage object representing the package in the repository with the given guid.</returns>
        public EAPackage GetPackageByGUID(string guid)
        {
            log.Info("Entering function");

            if (ConnectionString == "") { throw new InvalidOperationException("ConnectionString is empty."); }

            return EAPackage.GetPackageByGUID(this, guid);
        }


        public IReadOnlyList<EAAuditLogRecord> GetAuditLogRecords(int minpos, int maxpos)
        {
            List<EAAuditLogRecord> result = new List<EAAuditLogRecord>();

            // The bounds are inclusive. Ordering by length before value sorts numeric-looking
            // snapshot ids numerically, e.g. "9" before "10".
            foreach (EAAuditLogRecord record in GetItems(typeof(EAAuditLogRecord), this,
                                                         "WHERE position>=" + minpos.ToString() + 
                                                         " AND position<=" + maxpos.ToString(),
                                                         "ORDER BY " + DBFunctions.StringLength("snapshotid") + " ASC, snapshotid ASC"))
            {
                result.Add(record);
            }

            return result.AsReadOnly();
        }


        /// <summary>
        /// Reads a PNG image of the diagram from the repository.
        /// </summary>
        /// <param name="diagram">The diagram for which to make the query.</param>
        /// <returns>The PNG image data of the diagram.</returns>
        internal abstract byte[] GetDiagramImage(EADiagram diagram);

        /// <summary>
        /// Opens the repository file.
        /// </summary>
        /// <param name="filePath">Path to the repository file.</param>
        /// <returns>True to indicate that the operation was successful.</returns>
        public abstract bool OpenFile(string filePath);


        /// <summary>
        /// Close the file if it is currently opened.
        /// </summary>
        public abstract void CloseFile();


        /// <summary>
        /// Performs the given SQL query and returns its result in a data table.
        /// Throws an exception if there is a problem with the query or the connection.
        /// </summary>
        public abstract void ExecuteSQLStatement(string sqlStatement, out DataTable table);


        /// <summary>
        /// Saves repository changes to the data source.
        /// </summary>
        public abstract void Exit();


        /// <summary>
        /// Converts a field value into the requested output format.
        /// </summary>
        internal abstract string GetFormatFromField(EAFieldFormat outputFormat, string input);


        /// <summary>
        /// Gets the repository library version.
        /// </summary>
        public abstract int LibraryVersion { get; }
   }
}
