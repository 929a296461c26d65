/*
 * Maps the type names stored in a serialized session to types that can be loaded. Names from an
 * assembly containing "Logic" are bound against the executing assembly. Names from other
 * assemblies keep their assembly, but any generic argument that names a Logic.Sessions type has
 * its assembly reference rewritten to point at the executing assembly.
 */
using System;
using System.Reflection;
using Services.Logger;

namespace Logic.Sessions
{
    public sealed class SessionDeserializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        private readonly string CurrentAssemblyName = Assembly.GetExecutingAssembly().FullName;

        public override Type BindToType(string assemblyName, string typeName)
        {
            string resultTypeTemplate;

            if (!assemblyName.Contains("Logic"))
            {
                if (typeName.Contains("Logic.Sessions."))
                {
                    // Each "Logic," reference, up to its closing ']', is replaced with the current
                    // full assembly name. For example, "[Logic.Sessions.SessionBookmark, Logic,
                    // Version=...]" ends up naming this build's assembly.
                    for (int index = typeName.IndexOf("Logic,"); index != -1; index = typeName.IndexOf("Logic,", index + 1))
                    {
                        typeName = typeName.Remove(index, typeName.IndexOf(']', index) - index);
                        typeName = typeName.Insert(index, CurrentAssemblyName);
                    }
                }

                resultTypeTemplate = String.Format("{0}, {1}", typeName, assemblyName);
            }
            else
            {
                resultTypeTemplate = String.Format("{0}, {1}", typeName, Assembly.GetExecutingAssembly().FullName);
            }

            Type typeToDeserialize = Type.GetType(resultTypeTemplate);

            // A type that can't be resolved is logged, and null is still returned to the
            // formatter.
            if (typeToDeserialize == null)
            {
                ServiceLog.Error("Failed creating deserializing type from string: {0}", resultTypeTemplate);
            }

            return typeToDeserialize;
        }
    }
}
