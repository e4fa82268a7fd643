using System;
using System.Collections.Generic;

namespace RepositoryAccess
{
    /// <summary>
    /// A generic hash set class with additional attributes.
    /// </summary>
    /// <typeparam name="T">The type of the item managed by the class.</typeparam>
    internal class DBHashSet<T>
    {
        /// <summary>
        /// Underlying generic hash containing custom items.
        /// </summary>
        private HashSet<T> HS;

        /// <summary>
        /// The name of the hash set.
        /// </summary>
        internal String Name { get; private set; }

        /// <summary>
        /// Number of items in the set.
        /// </summary>
        internal Int32 NumberOfItems
        {
            get
            {
                return HS.Count;
            } // ...get ...
        } // ...NumberOfItems (property)

        /// <summary>
        /// Number of queries for the hash set.
        /// </summary>
        internal Int32 NumberOfQueries { get; private set; }

        /// <summary>
        /// Number of found items in the hash set.
        /// </summary>
        internal Int32 NumberOfHits { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the hash set.</param>
        internal DBHashSet(String name)
        {
            // Name is used to tell the sets apart, so it must be present.
            if (name == null)
                throw new ArgumentNullException("name");

            Name = name;
            HS = new HashSet<T>();
            NumberOfQueries = 0;
            NumberOfHits = 0;
        } // ...constructor()

        /// <summary>
        /// Adds an item to the hash set.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        /// <returns>True if inserted, else false.</returns>
        internal Boolean Add(T item)
        {
            // A duplicate id is ignored and returns false, which is why the DISTINCT-free double
            // pass over connectors is harmless.
            return HS.Add(item);
        } // ...Add(T)

        /// <summary>
        /// Queries if the hash set contains an item.
        /// </summary>
        /// <param name="item">The item to be checked.</param>
        /// <returns>True in the hash set contains the item, else false.</returns>
        internal bool Contains(T item)
        {
            // Every lookup is counted, so NumberOfHits divided by NumberOfQueries gives the hit
            // rate; for example 30 hits out of 120 queries is 25%.
            NumberOfQueries++;
            Boolean retVal = HS.Contains(item);
            if (retVal)
                NumberOfHits++;
            return retVal;
        } // ...Contains(T)
    }
}
