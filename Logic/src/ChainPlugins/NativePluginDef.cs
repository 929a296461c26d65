/*
 * Plugin definition that adds an assembly name, kept in the inherited MetaData dictionary under
 * the "AssemblyName" key rather than in a field of its own.
 */
namespace Logic.ChainPlugins
{
    public class NativePluginDef : PluginDef
    {
        public NativePluginDef()
        {
            AssemblyName = "";
        }

        public NativePluginDef(string name, string assemblyName, Logic.Chains.Contract contract)
        {
            Contract = contract;
            AssemblyName = assemblyName;
            Name = name;
        }

        #region properties

        public string AssemblyName
        {
            get
            {
                // Read from MetaData, the same entry the setter writes.
                return this.SafeGetMetaData<string>("AssemblyName");
            }
            set
            {
                MetaData["AssemblyName"] = value;
            }
        }

        #endregion
    }
}
