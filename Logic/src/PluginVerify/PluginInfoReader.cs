/*
 * Builds a PluginInfo from the direct child elements of an XML root, using each element's local
 * name and text.
 */
using System.IO;
using System.Xml.Linq;

namespace Logic.PluginVerify {
    internal class PluginInfoReader {
        private XElement _root;
        public PluginInfoReader(string xmlPath) {
            _root = XElement.Load(xmlPath);
        }

        public PluginInfoReader(Stream input) {
            _root = XElement.Load(new StreamReader(input));
        }

        public PluginInfo Read() {
            var result = new PluginInfo();
            foreach (var element in _root.Elements()) {
                var tag = element.Name.LocalName;
                var value = element.Value;
                if (tag == "name") {
                    result.Name = value;
                }
                else if (tag == "id") {
                    // An id element is stored under index, while guid becomes the Id property. Add
                    // throws if index is already present, whereas other repeated tags simply
                    // overwrite.
                    result.MetaData.Add("index", value);
                }
                else if (tag == "guid") {
                    result.Id = value;
                }
                else {
                    result.MetaData[tag] = value;
                }
            }
            return result;
        }
    }
}
