using System.Collections.Generic;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.Logic.Decoding
{
    /// <summary>
    /// Builds decoding functions (expression and corresponding descriptor).
    /// </summary>
    public interface IDecodingFunctionBuilder
    {
        /// <summary>
        /// Builds the decoding function descriptors.
        /// </summary>
        /// <returns>The available decoding function descriptors.</returns>
        IEnumerable<IExpressionDescriptor> BuildDecodingFunctionDescriptors();

        /// <summary>
        /// Builds the decoding functions used for decoding preview of data.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The available decoding functions for preview.</returns>
        IEnumerable<DecodingFunction> BuildDecodingFunctionsForPreview(string value);
    }
}
