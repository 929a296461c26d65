/*
 * Serializes a PluginDef into the plugin element that PluginReader parses. The element holds the
 * id, the name, a type string chosen from the runtime class, isBuiltIn, the metadata and the
 * contract.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Logic.Chains;
using Logic.ChainPlugins;

namespace Logic.Services.Configuration.Legacy
{
    public class PluginWriter : Writer<PluginDef>
    {
        public override XElement Write(PluginDef item)
		{
            return new XElement("plugin",
                        new XAttribute("id", item.Id.ToString()),
                        new XAttribute("name", item.Name),
                        new XAttribute("type", GetPluginType(item)),
                        new XAttribute("isBuiltIn", item.IsBuiltIn.ToString()),
                        WriteMetaData(item.MetaData),
                        WriteContract(item.Contract)
                    );
		}

        /// <summary>
        /// The first matching check wins, so a class that derives from more than one checked type
        /// is written under the earlier one. Any other class throws.
        /// </summary>
        private string GetPluginType(PluginDef item)
        {
            if (item is ProjectPluginDef)
            {
                return "project";
            }

            if (item is UserPluginDef)
            {
                return "user";
            }

            if (item is ScriptPluginDef)
            {
                return "script";
            }

            if (item is NativePluginDef)
            {
                return "native";
            }

            throw new Exception("Can't write plugin of type '" + item.GetType().Name + "'.");
        }

        private XElement WriteMetaData(IEnumerable<KeyValuePair<string, object>> metaData)
        {
            XElement result = new XElement("metaData");
            foreach (KeyValuePair<string, object> keyValue in metaData)
            {
                // Null values and empty strings are skipped, so those keys are missing after a
                // read-back. Other values are written with ToString and come back as strings: an
                // int 5 returns as "5".
                if ((keyValue.Value != null) && (!(keyValue.Value is string) || !string.IsNullOrEmpty((string) keyValue.Value)))
                    result.Add(new XElement("key", new XAttribute("name", keyValue.Key), keyValue.Value.ToString()));
            }
            return result;
        }
    }
}
