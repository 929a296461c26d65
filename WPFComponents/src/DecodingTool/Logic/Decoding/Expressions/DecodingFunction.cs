/*
 * Base for function expressions: keeps the descriptor it was built from and exposes the current
 * values of its named parameters. FunctionDescriptor casts that descriptor, so reading it throws
 * if the descriptor is not a FunctionDescriptorBase.
 */
using System.Collections.Generic;
using System.Linq;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using System.Reflection;

namespace WPFComponents.DecodingTool.Logic.Decoding.Expressions
{
    public abstract class DecodingFunction : IDecodingExpression
    {
        private readonly IExpressionDescriptor _descriptor;

        protected DecodingFunction(IExpressionDescriptor descriptor)
        {
            _descriptor = descriptor;
        }

        public IDecodingDescriptor Descriptor
        {
            get
            {
                return _descriptor;
            }
        }

        public FunctionDescriptorBase FunctionDescriptor
        {
            get
            {
                return (FunctionDescriptorBase) _descriptor;
            }
        }

        public IEnumerable<NamedParameter> NamedParameters
        {
            get
            {
                return ResolveNamedParameters();
            }
        }

        /// <summary>
        /// The Select is lazy, so each enumeration reads the properties again. Each named property
        /// must exist on the concrete class with the recorded name and return type. Values become
        /// strings through ToString, and null stays null.
        /// </summary>
        private IEnumerable<NamedParameter> ResolveNamedParameters()
        {
            return FunctionDescriptor.NamedParameterDescriptors.Select(x =>
            {
                var type = GetType();
                var property = type.GetProperty(x.PropertyName, x.PropertyType);
                var val = property.GetValue(this, null);
                var stringVal = val == null ? null : val.ToString();
                return new NamedParameter(x, stringVal);
            });
        }

        public abstract string Evaluate(params string[] parameters);
    }
}
