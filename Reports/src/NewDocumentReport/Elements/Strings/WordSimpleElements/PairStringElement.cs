/*
 * Caption/value element whose content is a key-value pair of a caption and an object, with text
 * styling, highlighting, link targets and display flags for the writers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Strings.WordSimpleElements
{
    public class PairStringElement : Element<KeyValuePair<String, object>>
    {
        /// <summary>
        /// The field is added to RelatedFields and is itself the content, written as its text.
        /// </summary>
        public PairStringElement(string caption, IField field)
            : this(caption, field, string.Empty)
        {
            RelatedFields.Add(field);
        }
        /// <summary>
        /// This chains to the two-argument form, which uses an empty id, and then records the
        /// field.
        /// </summary>
        public PairStringElement(string caption, object content, IField field)
            : this(caption, content)
        {
            RelatedFields.Add(field);
        }

        private Color _color = Color.FromArgb(75, 75, 75);
        public PairStringElement(string caption, object content)
            : this(caption, content, string.Empty)
        {
            
        }

        public PairStringElement(string caption, object content, string id)
        {
            Content = new KeyValuePair<string, object>(caption, content);
			// A string is enumerable too, so text content gives false because its characters are
			// not elements. An empty sequence also gives false, while a list of two StringElements
			// gives true.
			if (content is IEnumerable)
			{
				// The sequence is structured when it has items and every item is an element.
				var items = ((IEnumerable)content).Cast<object>();
				StructeredContent = items.Any() && items.All(i => i is IElement);
			}
			else
			{
				StructeredContent = content is IElement;
			}
			// Size defaults to 10, and the color defaults to gray 75,75,75 through _color.
			Size = 10;
			Id = id;
		}

        public Color Color { get { return _color; } set { _color = value; } }
        public int Size { get; set; }
        public bool BoldContent { get; set; }
        public bool ItalicContent { get; set; }
        public string FontFamily { get; set; }
        public Color Background { get; set; }
        public bool IsHighlighted { get; set; }
        public Color HighlightColor { get; set; }
        public IEnumerable<string> LinkTargets { get; set; }
        public bool HideIfEmpty { get; set; }
		public bool StructeredContent { get; private set; }
        public bool CaptionAsTitle { get; set; }
    }
}
