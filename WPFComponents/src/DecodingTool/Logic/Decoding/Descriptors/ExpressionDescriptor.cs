/*
 * Descriptor for an expression: adds the input parameter descriptors and one output parameter
 * descriptor to the base metadata. It leaves CreateExpression to subclasses, which build the
 * expression this descriptor describes. Description, category and editor resource key default to
 * null.
 */
using System.Collections.Generic;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public abstract class ExpressionDescriptor : DecodingDescriptor, IExpressionDescriptor
    {
        private readonly IEnumerable<ParameterDescriptor> _inputParameterDescriptors;
        private readonly ParameterDescriptor _outputParameterDescriptor;

        protected ExpressionDescriptor
            (IEnumerable<ParameterDescriptor> inputParameterDescriptors,
             ParameterDescriptor outputParameterDescriptor,
             string displayName,
             string summary,
             string description = null,
             string category = null,
             string editorResourceKey = null)
            : base(displayName, summary, description, category, editorResourceKey)
        {
            // The sequence is kept by reference, not copied, so a lazy sequence is enumerated
            // again on every read.
            _inputParameterDescriptors = inputParameterDescriptors;
            _outputParameterDescriptor = outputParameterDescriptor;
        }

        public IEnumerable<ParameterDescriptor> InputParameterDescriptors
        {
            get
            {
                return _inputParameterDescriptors;
            }
        }

        public ParameterDescriptor OutputParameterDescriptor
        {
            get
            {
                return _outputParameterDescriptor;
            }
        }

        public abstract WPFComponents.DecodingTool.Logic.Decoding.Expressions.IDecodingExpression CreateExpression();
    }
}
