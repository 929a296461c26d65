/*
 * Builds a PluginDef from a plugin element, choosing the concrete class from the "type" attribute.
 * The new object gets the id, name and contract, and then the metadata key/value pairs are copied
 * into its MetaData. The accepted type strings are the ones PluginWriter writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using Logic.ChainPlugins;

namespace Logic.Services.Configuration.Legacy
{
    public class PluginReader : Reader<PluginDef>
    {
        public PluginReader(XElement root) : base(root) { }
        
        /// <summary>
        /// The base constructor loads the element from the stream and disposes the stream.
        /// </summary>
        public PluginReader(Stream input) : base(input) { }

        public override PluginDef Read()
        {
            // Throws when the id attribute is missing or empty.
            Guid id = ReaderHelpers.GetGuidAttribute(Root, "id");

            string name = ReaderHelpers.GetAttribute(Root, "name");

            Dictionary<string, object> metaData = ReadMetaData(Root.Element("metaData"));
            
            Logic.Chains.Contract contract = ReadContract(Root.Element("contract"));


            // type is null when the attribute is missing, so it matches no branch and ends in the
            // exception below.
            string type = ReaderHelpers.GetAttribute(Root, "type");
            PluginDef plugin = null;
            if (type == "project")
            {
                plugin = new ProjectPluginDef(){Id = id, Name = name, Contract = contract};
            }
            if (type == "user")
            {
                plugin = new UserPluginDef(){Id = id, Name = name, Contract = contract};
            }

            if (type == "native")
            {
                plugin = new NativePluginDef(){Id = id, Name = name, Contract = contract};
            }
            if (type == "script")
            {
                plugin = new ScriptPluginDef(){Id = id, Name = name, Contract = contract};
            }
            

            if (plugin == null)
            {
                throw new ArgumentException(string.Format("Can't handle type '{0}' of plugin ({1})", type, id));
            }
            
            foreach (KeyValuePair<string, object> item in metaData)
            {
                // This is an indexer assignment, so a value replaces any entry the new plugin
                // already holds under the same key.
                plugin.MetaData[item.Key] = item.Value;
            }


            return plugin;
        }

        /// <summary>
        /// Values are the first child node's text, unescaped. A key with no content maps to null,
        /// and a repeated key name throws from Dictionary.Add.
        /// </summary>
        private Dictionary<string, object> ReadMetaData(XElement element)
        {
            var result = new Dictionary<string, object>();

            if (element == null)
            {
                return result;
            }

            foreach (XElement keyNode in element.Elements("key"))
            {
                result.Add(keyNode.GetAttribute("name"), keyNode.FirstNode == null ? null : (keyNode.FirstNode is XText ? ((XText)keyNode.FirstNode).Value : keyNode.FirstNode.ToString()));
            }

            return result;
        }
    }
}
