using System;

namespace Logic.Sessions
{
    /// <summary>
    /// One saved sort: a property of a model type with its order kept as text, plus a category name
    /// and field stored alongside.
    /// </summary>
    [Serializable]
    public class SessionSortingsInfo
    {
        /// <summary>Gets or sets the type of the model.</summary>
        /// <value>The type of the model.</value>
        public Type ModelType { get; set; }

        /// <summary>Gets or sets the name of the property.</summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>Gets or sets the type of the order.</summary>
        /// <value>The type of the order.</value>
        public string SortOrder { get; set; }

        /// <summary>Gets or sets the name of the category.</summary>
        /// <value>The name of the category.</value>
        public string CategoryName { get; set; }

        /// <summary>Gets or sets the category field.</summary>
        /// <value>The category field.</value>
        public string CategoryField { get; set; }
    }
}
