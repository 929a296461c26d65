using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.Logic.Decoding.Expressions
{
    /// <summary>
    /// Represents a decoding expression.
    /// </summary>
    public interface IDecodingExpression
    {
        /// <summary>
        /// Gets the descriptor of the expression.
        /// </summary>
        /// <value>
        /// The descriptor of the expression.
        /// </value>
        IDecodingDescriptor Descriptor
        {
            // Links the expression back to the metadata that describes it.
            get;
        }
    }
}
