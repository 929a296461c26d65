using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using IronPython.Runtime;

namespace WPFComponents.PythonShell.Language
{
    /// <summary>
    /// The descriptions shown beside .NET members in the completion list: the member's signature,
    /// with the number of further overloads of a method.
    /// </summary>
    public partial class PythonCompletionProvider
    {
        private static string GetClrDescription(MemberInfo member)
        {
            var method = member as MethodInfo;
            if (method != null)
            {
                var parameters = string.Join(", ", method.GetParameters().Select(p => GetTypeName(p.ParameterType) + " " + p.Name));
                var description = string.Format("{0} {1}({2})", GetTypeName(method.ReturnType), method.Name, parameters);
                var overloads = member.ReflectedType.GetMember(method.Name, MemberTypes.Method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Length - 1;
                return overloads > 0 ? string.Format("{0} (+{1} overloads)", description, overloads) : description;
            }

            var property = member as PropertyInfo;
            if (property != null)
            {
                return string.Format("{0} {1} {{{2}{3} }}", GetTypeName(property.PropertyType), property.Name,
                                     property.CanRead ? " get;" : "", property.CanWrite ? " set;" : "");
            }

            var field = member as FieldInfo;
            if (field != null)
            {
                return string.Format("{0}{1} {2}", field.IsLiteral ? "const " : "", GetTypeName(field.FieldType), field.Name);
            }

            var eventInfo = member as EventInfo;
            if (eventInfo != null)
            {
                return string.Format("event {0} {1}", GetTypeName(eventInfo.EventHandlerType), eventInfo.Name);
            }

            return member.Name;
        }

        /// <summary>
        /// A type's name as written in C#: List&lt;String&gt; rather than List`1.
        /// </summary>
        private static string GetTypeName(Type type)
        {
            if (type.IsByRef)
                return GetTypeName(type.GetElementType()) + "&";
            if (type.IsArray)
                return GetTypeName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            if (!type.IsGenericType)
                return type == typeof(void) ? "void" : type.Name;

            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
                name = name.Substring(0, tick);
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(GetTypeName)) + ">";
        }

        /// <summary>
        /// Tells the types that Python shows as its own (listed by their Python members) from plain
        /// .NET types: the engine's built-in types, the .NET types that stand for Python's number,
        /// string and bool types, and the types generated for classes written in Python.
        /// </summary>
        private static class PythonBinder
        {
            private static readonly Type[] PythonBuiltinTypes =
                {
                    typeof(string), typeof(int), typeof(double), typeof(bool), typeof(BigInteger), typeof(Complex)
                };

            public static bool IsPythonType(Type type)
            {
                if (type == null)
                    return false;
                return type.IsDefined(typeof(PythonTypeAttribute), false)
                       || PythonBuiltinTypes.Contains(type)
                       || (type.FullName != null && type.FullName.StartsWith("IronPython.NewTypes"));
            }
        }
    }
}
