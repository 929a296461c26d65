///
/// ExReflection.cs
///

namespace FileFormats.DALRARIO
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Globalization;

    ///
    /// 扩展反射
    ///
    public static class ExReflection
    {
        ///
        /// get global independent culture
        ///
        private static CultureInfo usCulture = new CultureInfo(1033);

        ///
        /// Get the property info of a given object, whose name is a hierarchical object path
        ///
        /// <param name="obj"></param>
        /// <param name="name"></param>
        /// <param name="oInfo"></param>
        /// <param name="oObj"></param>
        private static bool GetPropertyInfo(object obj, string name, out PropertyInfo oInfo, out object oObj)
        {
            oObj = obj;
            oInfo = null;

            // Split the nested names
            if (!string.IsNullOrEmpty(name))
            {
                string[] strArray = name.Split('.');
                if (strArray != null)
                {
                    // Iterate
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        if (oObj == null)
                            return false;
                        // Get the type
                        Type type = oObj.GetType();
                        oInfo = type.GetProperty(strArray[i]);
                        if (oInfo == null)
                            return false;
                        if (1 >= strArray.Length - i)
                            return true;

                        // Set the properly value, and begin the next iteration
                        oObj = oInfo.GetValue(oObj, null);
                    }// end for
                }// end null != strArray
            }// end not string.IsNullOrEmpty

            return false;
        }

        ///
        /// Confirm whether the property of the given object is empty
        ///
        /// <param name="obj">object</param>
        /// <param name="name">该对象的属性名称</param>
        public static bool IsPropertyNull(object obj, string name)
        {
            object oObj; PropertyInfo pi;
            return !(GetPropertyInfo(obj, name, out pi, out oObj) && (null != pi.GetValue(oObj, null)));
        }

        ///
        /// Get the property of the given object, the property is a hirererical
        /// object path.
        ///
        /// <param name="obj">object</param>
        /// <param name="name">property name</param>
        /// <returns>the property corresponding to name</returns>
        public static object GetNestedProperty(this object obj, string name)
        {
            object oObj; PropertyInfo pi;
            if (GetPropertyInfo(obj, name, out pi, out oObj))
            {
                return pi.GetValue(oObj, null);
            }
            return null;
        }

        ///
        /// Set the property of the given object, the property is a hirererical
        /// object path.
        ///
        /// <param name="obj">object</param>
        /// <param name="name">property name</param>
        /// <param name="value">the set value</param>
        public static void SetNestedProperty(this object obj, string name, object value)
        {
            object oObj; PropertyInfo pi;
            if (GetPropertyInfo(obj, name, out pi, out oObj))
            {
                pi.SetValue(oObj, value, null);
            }
        }

        /// 
        /// 从object中， Invoke指定函数
        /// 
        /// <param name="target">被调用的对象</param>
        /// <param name="name">函数名称</param>
        /// <param name="args">参数列表</param>
        public static object SetPropertyInternational(object target, string name, object[] args)
        {
            return SetPropertyInternational(target, name, usCulture, args);
        }

        public static object SetPropertyInternational(object target, string name, System.Globalization.CultureInfo cult, object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty, Type.DefaultBinder, target, args, cult);
        }

        public static object GetPropertyInternational(object target, string name, object[] args)
        {
            return GetPropertyInternational(target, name, usCulture, args);
        }

        public static object GetPropertyInternational(object target, string name, System.Globalization.CultureInfo cult, object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, Type.DefaultBinder, target, args, cult);
        }

        /// 
        /// 说明：调用指定类型的静态函数
        /// 
        /// <param name="type">数据类型</param>
        /// <param name="methodName">方法名</param>
        /// <param name="parameters">方法参数</param>
        public static object InvokeMethod(this Type type, string methodName, object[] parameters)
        {
            var overIns =
                from mi in type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                where mi.Name == methodName
                where mi.GetParameters().Count() == parameters.Length
                select mi;

            if (overIns.Count() == 0)
                return null;
            if (overIns.Count() == 1)
                return overIns.First().Invoke(null, parameters);

            var ins =
                from mi in overIns
                let par = mi.GetParameters()
                let pars = from index in Enumerable.Range(0, par.Length)
                           select Tuple.Create(par[index].ParameterType, parameters[index] == null ? null : parameters[index].GetType())
                where pars.All(p => p.Item2 == null ? (!p.Item1.IsValueType || Nullable.GetUnderlyingType(p.Item1) != null) : p.Item1 == p.Item2)
                select mi;

            var firstIns = ins.FirstOrDefault();
            if (firstIns != null)
                return firstIns.Invoke(null, parameters);
            return null;
        }
    }// cllass ExReflection
}// end namespace DALRARIO
