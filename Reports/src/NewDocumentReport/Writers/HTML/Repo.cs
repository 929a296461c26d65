/*
 * Maps each element's runtime type to a registered writer and sends rendering through it. It also
 * hands out short style keys for borders, colors, font sizes, margins and paddings. Writers get
 * this object in every Get call, so they render nested elements by calling back into it, and each
 * key they ask for is recorded in the shared dictionaries and sets. The Borders, ColorKeys,
 * BgColorKeys, FontSizes, Margins and Paddings properties expose what was handed out, so they hold
 * the full set only once rendering has finished. A writer must be registered before any element of
 * its type is rendered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using ReportBase;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class Repo
    {
        public bool FullMailBodyConfig { get; set; }
        /// <summary>
        /// Keyed by exact runtime type, so a subclass with no writer of its own is not matched to
        /// its base type's writer.
        /// </summary>
        private readonly Dictionary<Type, IElementWriter> _writers = new Dictionary<Type, IElementWriter>();

        private Dictionary<KeyValuePair<string, BorderInfo>, string> _borderKeys = new Dictionary<KeyValuePair<string, BorderInfo>, string>();
        private Dictionary<Color, string> _colorToKey = new Dictionary<Color, string>();
        private Dictionary<Color, string> _bgColorToKey = new Dictionary<Color, string>();
        private HashSet<int> _fontSizes = new HashSet<int>();
        private HashSet<int> _margins = new HashSet<int>();
        private HashSet<int> _paddings = new HashSet<int>();

        public Repo(Report report)
        {
            Report = report;
        }

        public Report Report { get; private set; }

        private int _curBorder = 0;
        /// <summary>
        /// GetColorKey and GetBgColorKey share this counter, so numbers never repeat across the "c"
        /// and "g" prefixes: a text color, then a background color, then another text color give
        /// "c1", "g2", "c3".
        /// </summary>
        private int _curColorKey = 0;

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a writer for the same TargetType is already
        /// registered.
        /// </summary>
        public void Register(IElementWriter writer)
        {
            _writers.Add(writer.TargetType, writer);
        }

        /// <summary>
        /// A null element yields null, which XElement content ignores, so callers can pass optional
        /// parts straight in.
        /// </summary>
        public XElement Get(IElement element)
        {
            XElement result = null;
            if (element != null)
            {
                result = Get(element.GetType()).Get(element, this);
            }
            return result;
        }

        /// <summary>
        /// Evaluated lazily, with the cancellation flag checked before each element, so after
        /// cancellation the sequence ends early with only the elements rendered so far.
        /// </summary>
        public IEnumerable<XElement> Get(IEnumerable<IElement> elements)
        {
            
            foreach (var element in elements)
            {
                if (Report.Canceled)
                {
                    break;
                }
                yield return Get(element);
            }
        }

        /// <summary>
        /// Throws ArgumentException naming the type when no writer is registered for it.
        /// </summary>
        public IElementWriter Get(Type type)
        {
            IElementWriter result;
            if (_writers.TryGetValue(type, out result))
                return result;

            throw new ArgumentException(string.Format("There is no writer for the type \"{0}\"", type.Name));
        }

        /// <summary>
        /// Each distinct (position, border) pair gets the next number, first "b1" and then "b2";
        /// asking again for the same pair returns the same key.
        /// </summary>
        public string GetBorderKey(string pos, BorderInfo info)
        {
            var key = new KeyValuePair<string, BorderInfo>(pos, info);
            string result;
            if (_borderKeys.TryGetValue(key, out result))
                return result;

            return _borderKeys[key] = "b" + ++_curBorder;
        }

        public IEnumerable<KeyValuePair<KeyValuePair<string, BorderInfo>, string>> Borders { get { return _borderKeys; } }

        public string GetColorKey(Color color)
        {
            
            string result;
            if (_colorToKey.TryGetValue(color, out result))
                return result;
            return _colorToKey[color] = "c" + ++_curColorKey;
        }

        public string GetBgColorKey(Color color)
        {
            string result;
            if (_bgColorToKey.TryGetValue(color, out result))
                return result;

            return _bgColorToKey[color] = "g" + ++_curColorKey;
        }

        public IEnumerable<KeyValuePair<Color, string>> ColorKeys { get { return _colorToKey; } }
        public IEnumerable<KeyValuePair<Color, string>> BgColorKeys { get { return _bgColorToKey; } }

        /// <summary>
        /// The key embeds the value itself, so 12 gives "s12". The set only records which sizes
        /// were used, with duplicates collapsed. Margins use "m" and paddings use "p" in the same
        /// way.
        /// </summary>
        public string GetSizeKey(int size)
        {
            _fontSizes.Add(size);
            return "s" + size;
        }

        public IEnumerable<int> FontSizes { get { return _fontSizes; } }

        public string GetMarginKey(int size)
        {
            _margins.Add(size);
            return "m" + size;
        }

        public IEnumerable<int> Margins { get { return _margins; } }

        public string GetPaddingKey(int size)
        {
            _paddings.Add(size);
            return "p" + size;
        }

        public IEnumerable<int> Paddings { get { return _paddings; } }
    }
}
