using System;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    /// <summary>
    /// Describes a property.
    /// </summary>
    public interface IPropertyDescriptor : IDecodingDescriptor
    {
        /// <summary>
        /// Gets the name of the property this descriptor describes.
        /// </summary>
        /// <value>
        /// The name of the property this descriptor describes.
        /// </value>
        string PropertyName
        {
            // Name of the property on the object, not the display name.
            get;
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>
        /// The type of the property.
        /// </value>
        Type PropertyType
        {
            // Used to check and convert values set for this property.
            get;
        }
    }
}
