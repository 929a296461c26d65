using System;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    /// <summary>
    /// Describes a decoding item.
    /// </summary>
    public interface IDecodingDescriptor
    {
        /// <summary>
        /// Gets the descriptor's unique identifier.
        /// </summary>
        /// <value>
        /// The descriptor's unique identifier.
        /// </value>
        Guid Id
        {
            // Stable key for the descriptor; DisplayName can change.
            get;
        }

        /// <summary>
        /// Gets the descriptor's display name.
        /// </summary>
        /// <value>
        /// The descriptor's display name.
        /// </value>
        string DisplayName
        {
            get;
        }

        /// <summary>
        /// Gets a short description of the descriptor.
        /// </summary>
        /// <value>
        /// A short description of the descriptor.
        /// </value>
        string Summary
        {
            get;
        }

        /// <summary>
        /// Gets a detailed description of the descriptor.
        /// </summary>
        /// <value>
        /// A detailed description of the descriptor.
        /// </value>
        string Description
        {
            get;
        }

        /// <summary>
        /// Gets the unique name of the category of this descriptor.
        /// </summary>
        /// <value>The unique name of the category of this descriptor.</value>
        string Category
        {
            // Descriptors with the same Category name are grouped together.
            get;
        }

        /// <summary>
        /// Gets the editor resource key.
        /// </summary>
        /// <value>
        /// The editor resource key.
        /// </value>
        string EditorResourceKey
        {
            // Key of the resource used to pick the editor for this item.
            get;
        }
    }
}
