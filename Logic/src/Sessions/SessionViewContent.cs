using System;

using Data.EntityKey;

namespace Logic.Sessions
{
    /// <summary>
    /// Saved state of one open view: model and node types, path, title, category, and both an index
    /// and a key into its collection.
    /// </summary>
    [Serializable]
    public class SessionViewContent
    {
        public SessionViewContent()
        {
            // New instances are stamped as version 1, and afterwards only the setter changes it.
            Version = 1;
        }

        /// <summary>Gets or sets the name of the category.</summary>
        /// <value>The name of the category.</value>
        public string CategoryName { get; set; }

        /// <summary>Gets or sets the type of the model.</summary>
        /// <value>The type of the model.</value>
        public Type ModelType { get; set; }

        /// <summary>Gets or sets the type of the node.</summary>
        /// <value>The type of the node.</value>
        public Type NodeType { get; set; }

        /// <summary>Gets or sets the path.</summary>
        /// <value>The path.</value>
        public string Path { get; set; }

        /// <summary>The tree node category.</summary>
        public string TreeNodeCategory { get; set; }

        /// <summary>The node title.</summary>
        public string NodeTitle { get; set; }

        /// <summary>Gets or sets the index in collection.</summary>
        /// <value>The index in collection.</value>
        public int IndexInCollection { get; set; }

        /// <summary>Gets or sets the key in collection.</summary>
        /// <value>The key in collection.</value>
        public EntityKey KeyInCollection { get; set; }

        /// <summary>Gets or sets the version.</summary>
        /// <value>The version.</value>
        public int Version { get; set; }
    }
}
