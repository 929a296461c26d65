/*
 * Plugin metadata is kept as a name plus a string-keyed bag. Author, Version and Id are typed
 * views over the bag entries author, version and id.
 */
using System;
using System.Collections.Generic;

namespace Logic.PluginVerify {
    public class PluginInfo {
        public string Name { get; set; }
        public Dictionary<string, object> MetaData {
            get { return _metaData; }
        }

        /// <summary>
        /// Returns default(T) when the key is missing, which is null for strings. If the stored
        /// value has another type, the cast throws.
        /// </summary>
        protected T SafeGetMetaData<T>(string key) {
            object value;
            if (MetaData.TryGetValue(key, out value)) {
                return (T)value;
            }
            else return default(T);
        }

        public string Author {
            get { return SafeGetMetaData<string>("author"); }
            set { MetaData["author"] = value; }
        }

        public string Version {
            get { return SafeGetMetaData<string>("version"); }
            set { MetaData["version"] = value; }
        }

        public string Id {
            get { return SafeGetMetaData<string>("id"); }
            set { MetaData["id"] = value; }
        }
        private readonly Dictionary<string, object> _metaData = new Dictionary<string, object>();
    }
}
