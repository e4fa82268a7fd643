using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RepositoryAccess
{
    /// <summary>
    /// This class is the base class for all repository item classes.
    /// It also contains some useful methods.
    /// </summary>
    public class RepositoryItem
    {
        /// <summary>
        /// Owner of this item.
        /// </summary>
        public RepositoryItem Parent { get; private set; }

        /// <summary>
        /// This constructor is private to deny types deriving from the RepositoryItem
        /// the possibility of constructing an object with no parent set. This would
        /// otherwise need some special handling when a type has a constructor that accept
        /// a RepositoryItem parameter.
        /// </summary>
        private RepositoryItem() { }


        /// <summary>
        /// This constructor must be used by types derived of RepositoryItem class.
        /// </summary>
        /// <param name="repository">The repository that the item is located in.</param>
        /// <exception cref="ArgumentNullException">If the repository parameter is null.</exception>
        public RepositoryItem(EARepository repository)
        {
            // A root item has no parent and holds the repository directly.
            if (repository == null) { throw new ArgumentNullException("repository"); }

            Parent = null;
            Repository = repository;
        }


        /// <summary>
        /// This constructor must be used by types derived of RepositoryItem class.
        /// </summary>
        /// <param name="parent">The parent object of the object to be constructed.
        /// Some types need a parent in order for the object to be instantiated as the type
        /// requires data from a parent.
        /// </param>
        /// <exception cref="ArgumentNullException">If the parent parameter is null.</exception>
        public RepositoryItem(RepositoryItem parent)
        {
            if (parent == null) { throw new ArgumentNullException("parent"); }

            Parent = parent;
            // Child items share their parent's repository, so the whole tree queries one
            // repository.
            Repository = Parent.Repository;
        }


        public override string ToString()
        {
            // Caches the result of the first call in the private Name field. A derived public Name
            // property is found by reflection; the private field itself is not public and is never
            // matched.
            if (Name == null)
            {
                foreach (PropertyInfo propInfo in this.GetType().GetProperties())
                {
                    if (propInfo.Name == "Name")
                    {
                        // A Name property that returns null leaves Name null for the fallback below.
                        Name = propInfo.GetValue(this)?.ToString();
                        break;
                    }
                }
                if (Name == null)
                {
                    Name = base.ToString();
                }
            }
            return Name;
        }


        /// <summary>
        /// Gets all DataSource attribute decorated properties in the given type.
        /// </summary>
        /// <param name="itemType">Type to inspect.</param>
        /// <param name="tableNames">Out parameter that returns a list of table names that are references
        /// by the collected properties.</param>
        /// <returns>Properties in the given type decorated with a DataSource attribute.</returns>
        internal static IReadOnlyList<PropertyInfo> GetDataSourceProperties(Type itemType, out HashSet<DBTableName> tableNames)
        {
            // Dictionary access is unsynchronised, so concurrent first calls for new types can
            // corrupt this shared cache.
            if (!ItemTypeProperties.ContainsKey(itemType))
            {
                ItemTypeProperties.Add(itemType, itemType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance));
            }

            List<PropertyInfo> result = new List<PropertyInfo>();
            tableNames = new HashSet<DBTableName>();
            foreach (PropertyInfo property in ItemTypeProperties[itemType])
            {
                DataSource dataSource = (DataSource)property.GetCustomAttribute(typeof(DataSource));
                if (dataSource != null)
                {
                    result.Add(property);
                    if (dataSource.SubQuery == null)
                    {
                        tableNames.Add(dataSource.TableName);
                    }
                }
            }

            return result.AsReadOnly();
        }


        /// <summary>
        /// Caching the member information is necessary for a function that sets
        /// the object data using reflection. This dictionary cache is shared 
        /// between all RepositoryItem objects.
        /// </summary>
        private static Dictionary<Type, PropertyInfo[]> ItemTypeProperties = new Dictionary<Type, PropertyInfo[]>();


        private string Name = null;
        protected EARepository Repository;
    }
}
