using System.Collections.Generic;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.Logic.Decoding.Models;

namespace WPFComponents.DecodingTool.Logic.Decoding
{
    /// <summary>
    /// The interface which exposes the decoding functions available to a decoding tool.
    /// </summary>
    public interface IDecodingFunctionCatalog
    {
        /// <summary>
        /// Determines if the function catalog has a registered decoding type for a specified database data type.
        /// </summary>
        /// <param name="dataType">The database data type to look for in the function catalog.</param>
        /// <returns>true if the function catalog has a registered decoding type for the specified database data type; otherwise, false.</returns>
        bool HasDecodingTypeForDataType(string dataType);

        /// <summary>
        /// Gets the decoding type for a database data type.
        /// </summary>
        /// <param name="dataType">The database data type to get the decoding type for.</param>
        /// <returns>The decoding type for the specified database data type.</returns>
        DecodingType GetDecodingTypeForDataType(string dataType);

        /// <summary>
        /// Gets the descriptors for the decoding functions available in the function catalog.
        /// </summary>
        /// <returns>A list of the descriptors for the decoding functions available in the function catalog.</returns>
        IEnumerable<IExpressionDescriptor> GetDecodingFunctionDescriptors();

        /// <summary>
        /// Gets the decoding functions available for preview for a decoding type.
        /// </summary>
        /// <param name="decodingType">The decoding type to get the decoding functions for.</param>
        /// <returns>A list of the decoding functions available for preview for the specified decoding type.</returns>
        IEnumerable<DecodingFunction> GetDecodingFunctionsForPreview(DecodingType decodingType);
    }
}
