using System;
using System.Linq;

namespace Data.Models
{
    /// <summary>
    /// This Attribute is used for indicating which fields are used to categorize a Model
    /// Categorization means that new models are added to an existing children relation as a parent
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CategorizeByPropertiesAttribute : System.Attribute
    {
        /// <summary>
        /// Property names parsed from a comma-separated list, e.g. "Source, Name" becomes
        /// ["Source", "Name"].
        /// </summary>
        public string[] Properties
        {
            get;
            private set;
        }

        public CategorizeByPropertiesAttribute(string properties)
        {
            // Empty entries are kept, so "a,,b" gives ["a", "", "b"]. A null argument throws.
            string[] props = properties.Split(',');
            Properties = props.Select(s => s.Trim()).ToArray();
        }
    }
}
