/*
 * Non-generic layer holding the named parameter descriptors, so code such as DecodingFunction can
 * read them without knowing the expression type.
 */
using System.Collections.Generic;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public abstract class FunctionDescriptorBase : ExpressionDescriptor
    {
        private readonly IEnumerable<IPropertyDescriptor> _namedParameterDescriptors;

        protected FunctionDescriptorBase(IEnumerable<IPropertyDescriptor> namedParameterDescriptors,
                                      IEnumerable<ParameterDescriptor> inputParameterDescriptors,
                                      ParameterDescriptor outputParameterDescriptor,
                                      string displayName,
                                      string summary,
                                      string description = null,
                                      string category = null,
                                      string editorResourceKey = null)
            : base(inputParameterDescriptors, outputParameterDescriptor, displayName, summary, description, category, editorResourceKey)
        {
            _namedParameterDescriptors = namedParameterDescriptors;
        }

        /// <summary>
        /// Each entry names a property, by name and return type, on the function expression;
        /// DecodingFunction reads those properties by reflection to produce its named parameter
        /// values.
        /// </summary>
        public IEnumerable<IPropertyDescriptor> NamedParameterDescriptors
        {
            get
            {
                return _namedParameterDescriptors;
            }
        }
    }
}
