using System;

namespace RepositoryAccess
{
    /// <summary>
    /// Used to provide class property description.
    /// </summary>
    public class Description : Attribute
    {
        /// <summary>
        /// The description.
        /// </summary>
        public String Text { get; private set; }

        /// <summary>
        /// Description attribute constructor.
        /// </summary>
        /// <param name="description">The description text.</param>
        public Description(String description = "")
        {
            // Text is never null, so readers of the attribute can use it without a null check; the
            // default leaves it empty.
            if (description == null)
                throw new ArgumentNullException("description");

            // Save parameter.
            Text = description;
        }
    }
    /// <summary>
    /// Used to provide information about item source (table and column name).
    /// </summary>
    internal class DataSource : Attribute
    {
        /// <summary>
        /// The name of the database table containing the attribute.
        /// </summary>
        internal DBTableName TableName { get; private set; }

        /// <summary>
        /// Optional sub-query to obtain the value.
        /// </summary>
        internal String SubQuery { get; private set; }

        /// <summary>
        /// The name of the table column containing the attribute.
        /// </summary>
        internal String ColumnName { get; private set; }

        /// <summary>
        /// Flag indicating if the attribute is a unique key or not.
        /// </summary>
        internal Boolean UniqueKey { get; private set; }

        /// <summary>
        /// Default constructor is private in order to prevet creation of the attribute with all null values.
        /// </summary>
        private DataSource()
        { }

        /// <summary>
        /// DataSource attribute constructor (with unique key).
        /// </summary>
        /// <param name="tableName">The name of the database table containing the attribute.</param>
        /// <param name="columnName">The name of the table column containing the attribute.</param>
        /// <param name="uniqueKey">The flag indicating if the attribute is a unique key or not. True - unique key, false - no unique key.</param>
        internal DataSource(DBTableName tableName, String columnName, Boolean uniqueKey)
        {
            // The table name is an enum value and needs no check; only the column name can be
            // null.
            if (columnName == null)
                throw new ArgumentNullException("columnName");

            // Save parameters.
            TableName = tableName;
            // SubQuery stays null for this constructor, and that null is how a plain column is
            // told apart from a sub-query source.
            ColumnName = columnName;
            UniqueKey = uniqueKey;
        }

        /// <summary>
        /// DataSource attribute constructor (non unique key).
        /// </summary>
        /// <param name="tableName">The name of the database table containing the attribute.</param>
        /// <param name="columnName">The name of the table column containing the attribute.</param>
        internal DataSource(DBTableName tableName, String columnName) :
            this(tableName, columnName, false)
        { } // ...constructor()

        /// <summary>
        /// DataSource attribute constructor (non unique key).
        /// </summary>
        /// <param name="tableName">The name of the database table containing the attribute.</param>
        /// <param name="subQuery">The sub-query used to obtain the value.</param>
        /// <param name="columnName">The name of the table column containing the attribute.</param>
        internal DataSource(DBTableName tableName, String subQuery, String columnName) :
            this(tableName, columnName, false)
        {
            // This runs after the chained constructor, so a null column name is reported before a
            // null sub-query.
            if (subQuery == null)
                throw new ArgumentNullException("subQuery");

            // Save parameters.
            SubQuery = subQuery;
        }
    }
}
