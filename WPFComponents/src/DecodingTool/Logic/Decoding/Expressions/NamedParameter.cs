/*
 * Snapshot of one named parameter: its property descriptor and the string read when
 * DecodingFunction.NamedParameters was enumerated. Evaluate returns that string, and later changes
 * on the function do not reach it.
 */
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.Logic.Decoding.Expressions
{
    public class NamedParameter : IDecodingExpression
    {
        private readonly IPropertyDescriptor _descriptor;
        private readonly string _value;

        public NamedParameter(IPropertyDescriptor descriptor, string value)
        {
            _descriptor = descriptor;
            _value = value;
        }

        public IDecodingDescriptor Descriptor
        {
            get
            {
                return _descriptor;
            }
        }

        public string Evaluate()
        {
            return _value;
        }
    }
}
