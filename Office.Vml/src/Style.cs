using System;
using System.Collections.Generic;
using System.Text;
using Office.Vml.Parsing;

namespace Office.Vml
{
    /// <summary>
    /// The CSS-like style attribute of a VML element: "name:value" pairs separated by ';', kept
    /// in their order. Names compare without regard to case.
    /// </summary>
    public class Style
    {
        readonly List<KeyValuePair<string, string>> _values = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Null for a null text, so an absent attribute stays absent. Empty entries are skipped,
        /// and an entry without ':' is kept as a name with an empty value.
        /// </summary>
        public static Style Parse(string text)
        {
            if (text == null)
                return null;
            var style = new Style();
            foreach (string entry in text.Split(';'))
            {
                int colon = entry.IndexOf(':');
                string name = (colon < 0 ? entry : entry.Substring(0, colon)).Trim();
                if (name.Length == 0)
                    continue;
                string value = colon < 0 ? string.Empty : entry.Substring(colon + 1).Trim();
                style._values.Add(new KeyValuePair<string, string>(name, value));
            }
            return style;
        }

        /// <summary>
        /// The value of the named entry, or null when there is none.
        /// </summary>
        public string GetValue(string name)
        {
            int i = IndexOf(name);
            return i < 0 ? null : _values[i].Value;
        }

        /// <summary>
        /// Replaces the value of the named entry in place, or adds the entry at the end.
        /// </summary>
        public void SetValue(string name, string value)
        {
            int i = IndexOf(name);
            if (i < 0)
                _values.Add(new KeyValuePair<string, string>(name, value));
            else
                _values[i] = new KeyValuePair<string, string>(_values[i].Key, value);
        }

        int IndexOf(string name)
        {
            for (int i = 0; i < _values.Count; i++)
            {
                if (StringUtilities.EqualsIgnoreCase(_values[i].Key, name))
                    return i;
            }
            return -1;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var pair in _values)
            {
                if (sb.Length > 0)
                    sb.Append(';');
                sb.Append(pair.Key).Append(':').Append(pair.Value);
            }
            return sb.ToString();
        }
    }
}
