using System.Collections;
using System.Collections.Generic;

namespace ReportBase
{
    /// <summary>
    /// A report's options by key, in the order they were added. Storing an option under a key
    /// makes that key the option's DbKey.
    /// </summary>
    public class ConfigOptionCollection : IEnumerable<ConfigOption>
    {
        private readonly Dictionary<string, ConfigOption> _options = new Dictionary<string, ConfigOption>();
        private readonly List<string> _keys = new List<string>();

        public ConfigOption this[string key]
        {
            get { return _options[key]; }
            set
            {
                if (!_options.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                if (value != null)
                {
                    value.DbKey = key;
                }
                _options[key] = value;
            }
        }

        public int Count
        {
            get { return _options.Count; }
        }

        public bool ContainsKey(string key)
        {
            return _options.ContainsKey(key);
        }

        public bool TryGetValue(string key, out ConfigOption option)
        {
            return _options.TryGetValue(key, out option);
        }

        public IEnumerator<ConfigOption> GetEnumerator()
        {
            foreach (var key in _keys)
            {
                yield return _options[key];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
