/*
 * Attribute holding a description string that is set once, when the attribute is constructed.
 */
using System;

namespace RepositoryAccess
{
    public class VariableInfo : Attribute
    {
        public string Description { get; private set; }

        public VariableInfo(string description = "")
        {
            // Omitting the argument gives an empty description; only an explicit null throws.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            this.Description = description;
        }
    }
}
