/*
 * Describes one input or output slot of an expression: its DecodingType and an IsEllipsis flag.
 * Category is always the empty string, since the constructor passes string.Empty and takes no
 * category.
 */
using WPFComponents.DecodingTool.Logic.Decoding.Models;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public class ParameterDescriptor : DecodingDescriptor
    {
        private readonly DecodingType _parameterType;
        private readonly bool _isEllipsis;

        public ParameterDescriptor(DecodingType parameterType, bool isEllipsis, string displayName, string summary, string description = null, string editorResourceKey = null)
            : base(displayName, summary, description, string.Empty, editorResourceKey)
        {
            _parameterType = parameterType;
            _isEllipsis = isEllipsis;
        }

        public DecodingType ParameterType
        {
            get
            {
                return _parameterType;
            }
        }

        public bool IsEllipsis
        {
            get
            {
                return _isEllipsis;
            }
        }
    }
}
