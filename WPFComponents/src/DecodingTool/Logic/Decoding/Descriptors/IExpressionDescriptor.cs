using System.Collections.Generic;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    /// <summary>
    /// Describes an expression.
    /// </summary>
    public interface IExpressionDescriptor : IDecodingDescriptor
    {
        /// <summary>
        /// Gets the input parameter descriptors.
        /// </summary>
        /// <value>
        /// The input parameter descriptors.
        /// </value>
        IEnumerable<ParameterDescriptor> InputParameterDescriptors
        {
            // Inputs the expression takes, in parameter order.
            get;
        }

        /// <summary>
        /// Gets the output parameter descriptor.
        /// </summary>
        /// <value>
        /// The output parameter descriptor.
        /// </value>
        ParameterDescriptor OutputParameterDescriptor
        {
            // Single output; an expression always yields one value.
            get;
        }

        /// <summary>
        /// Creates the expression.
        /// </summary>
        /// <returns></returns>
        IDecodingExpression CreateExpression();
    }
}
