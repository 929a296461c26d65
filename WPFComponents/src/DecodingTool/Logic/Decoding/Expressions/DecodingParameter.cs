/*
 * Leaf expression pairing a parameter descriptor with a fixed string; Evaluate takes no arguments
 * and returns that string unchanged, null included.
 */
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.Logic.Decoding.Expressions
{
    public class DecodingParameter : IDecodingExpression
    {
        private readonly ParameterDescriptor _descriptor;
        private readonly string _value;

        public DecodingParameter(ParameterDescriptor descriptor, string value)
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
