/*
 * Describes a named parameter by a lambda that selects an instance property of TFunction, and
 * extracts that property's name and getter return type once, at construction.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public class PropertyDescriptor<TFunction> : DecodingDescriptor, IPropertyDescriptor
    {
        private String _propertyName;
        private Type _propertyType;

        public PropertyDescriptor(Expression<Func<TFunction, object>> property, string displayName, string summary, string description = null, string category = null, string editorResourceKey = null)
            : base(displayName, summary, description, category, editorResourceKey)
        {
            InitializeMembers(property);
        }

        public String PropertyName
        {
            get { return _propertyName; }
        }

        public Type PropertyType
        {
            get { return _propertyType; }
        }

        private void InitializeMembers(Expression<Func<TFunction, object>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            // A value-type property is boxed, so its body is a Convert node that gets unwrapped.
            // For x => x.Count, with Count an int, the body is Convert(x.Count), giving name Count
            // and type Int32; a string property arrives as a plain member access.
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
            {
                var ue = propertyExpression.Body as UnaryExpression;
                if (ue == null)
                {
                    throw new ArgumentException("Not a member expression", "propertyExpression");
                }

                memberExpression = ue.Operand as MemberExpression;
                if (memberExpression == null)
                {
                    throw new ArgumentException("Not a member expression", "propertyExpression");
                }
            }
            // A field fails here, because its member is not a PropertyInfo; a static property
            // fails just below.
            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("Not a property expression", "propertyExpression");
            }
            var getMethod = propertyInfo.GetGetMethod(true);
            if (getMethod.IsStatic)
            {
                throw new ArgumentException("Static expression not supported", "propertyExpression");
            }

            // Only the outermost member is read, so x => x.A.B yields B. The type comes from the
            // getter rather than the object cast, which matches DecodingFunction's lookup by name
            // and type.
            _propertyName = memberExpression.Member.Name;
            _propertyType = getMethod.ReturnType;
        }
    }
}
