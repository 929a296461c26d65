/*
 * Serializes a PluginInfo into a plugin element. It adds one child per metadata entry with the key
 * lower-cased, then a name child.
 */
using System;
using System.Xml.Linq;

namespace Logic.PluginVerify {
    public class PluginInfoWriter {
        private PluginInfo _target;
        public PluginInfoWriter(PluginInfo target) {
            _target = target;
        }

        public XElement Write() {
            var result = new XElement("plugin");
            foreach (var pair in _target.MetaData) {
                var name = pair.Key.ToLower();
                var value = pair.Value;
                // The id key is written back as guid, the tag PluginInfoReader reads into Id.
                if (name == "id"){
                    name = "guid";
                }

                result.Add(new XElement(name, value));
            }
            result.Add(new XElement("name", _target.Name));
            return result;
        }

    }
}
