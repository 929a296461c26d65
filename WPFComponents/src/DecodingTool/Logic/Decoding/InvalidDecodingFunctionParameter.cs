/*
 * Exception carrying the descriptor of the rejected parameter; no message is passed to the base,
 * so the default exception message applies.
 */
using System;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.Logic.Decoding
{
    public sealed class InvalidDecodingFunctionParameter : Exception
    {
        private readonly ParameterDescriptor _descriptor;

        public InvalidDecodingFunctionParameter(ParameterDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        public ParameterDescriptor Descriptor
        {
            get
            {
                return _descriptor;
            }
        }
    }
}
