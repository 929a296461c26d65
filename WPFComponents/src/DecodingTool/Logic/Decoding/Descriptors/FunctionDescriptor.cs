/*
 * Concrete function descriptor that builds its expression through a supplied factory. Named
 * parameter descriptors are typed by the expression class, so their property lambdas are checked
 * against it at compile time. IEnumerable covariance lets them pass to the base as
 * IPropertyDescriptor.
 */
using System;
using System.Collections.Generic;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public class FunctionDescriptor<TFunctionExpression> : FunctionDescriptorBase where TFunctionExpression : IDecodingExpression
    {
        private readonly Func<IExpressionDescriptor, TFunctionExpression> _functionCreator;

        public FunctionDescriptor
            (Func<IExpressionDescriptor, TFunctionExpression> functionCreator,
             IEnumerable<PropertyDescriptor<TFunctionExpression>> namedParameterDescriptors,
             IEnumerable<ParameterDescriptor> inputParameterDescriptors,
             ParameterDescriptor outputParameterDescriptor,
             string displayName,
             string summary,
             string description = null,
             string category = null,
             string editorResourceKey = null)
            : base(namedParameterDescriptors, inputParameterDescriptors, outputParameterDescriptor, displayName, summary, description, category, editorResourceKey)
        {
            _functionCreator = functionCreator;
        }

        public override IDecodingExpression CreateExpression()
        {
            // Each call runs the factory again with this descriptor and caches nothing, so the
            // created expression can read its named parameters back through it.
            return _functionCreator(this);
        }
    }
}
