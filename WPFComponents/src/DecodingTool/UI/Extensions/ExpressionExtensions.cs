using System;
using System.Linq.Expressions;

namespace WPFComponents.DecodingTool.UI.Extensions
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// The name of the property an expression such as <c>() => SaveCommand</c> reads; a
        /// value-type property is boxed to object, which the expression shows as a conversion.
        /// Throws ArgumentException when the expression reads no property.
        /// </summary>
        public static string ExtractPropertyName(this Expression<Func<object>> property)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            var body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null || !(member.Member is System.Reflection.PropertyInfo))
                throw new ArgumentException("The expression does not read a property.", "property");

            return member.Member.Name;
        }
    }
}
