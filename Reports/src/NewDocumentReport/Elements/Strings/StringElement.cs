/*
 * Builds single-run text elements from plain strings or data fields, carrying font, color, size
 * and background for the writers. The field constructors turn the field into text, record it as
 * related, and mark inferred values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Reports.NewDocumentReport.Elements.Collections;
using Element = Reports.NewDocumentReport.Elements.Element<string>;

namespace Reports.NewDocumentReport.Elements.Strings
{
    public class StringElement : Element
    {
        /// <summary>
        /// This is one shared instance, so any change to its properties shows wherever Empty is
        /// placed.
        /// </summary>
        public static StringElement Empty = new StringElement(string.Empty);

        /// <summary>
        /// The chain runs GetSafeValue first, then the string constructor (size 10, transparent
        /// background), then records the field, and last turns inferred values red.
        /// </summary>
        public StringElement(ISingleField field)
            : this(field, GetSafeValue(field))
        {
            if(field.IsInferred)
                Color = System.Drawing.Color.Red;
        }
        public StringElement(ISingleField field, System.Drawing.Color color)
            : this(field, GetSafeValue(field))
        {
            Color = color;
        }

        public StringElement(ISingleModelField field)
            : this(field, GetSafeValue(field))
        {
        }
        
		public StringElement(IField field, string content)
			: this(content)
		{
			RelatedFields.Add(field);
		}

		/// <summary>
		/// A field with no content gives an empty string, and a field that is not single uses
		/// ToString. An inferred single value 42 becomes "42*"; other values use their ToString.
		/// </summary>
		private static string GetSafeValue(IField field)
        {
            if (!field.HasContent)
            {
                return "";
            }

            var singleField = field as ISingleField;
            
            if (singleField == null)
                return field.ToString();

            if (singleField.IsInferred)
                return singleField.Value + "*";

            return singleField.Value.ToString();
        }

        private System.Drawing.Color _color = System.Drawing.Color.FromArgb(75, 75, 75);
        public StringElement(string content)
        {
            Content = content ?? "";
            Size = 10;
            Background = System.Drawing.Color.Transparent;
        }

        public StringElement(string content, System.Drawing.Color color) : this(content)
        {
            Color = color;
            Background = System.Drawing.Color.Transparent;
        }
        public System.Drawing.FontStyle Style { get; set; }
        public System.Drawing.Color Color { get { return _color; } set { _color = value; } }
        public int Size { get; set; }
        public string FontFamily { get; set; }
        public System.Drawing.Color Background { get; set; }

        /// <summary>
        /// Null or empty text gives a stack holding Empty. Only '\n' splits, so "a\nb" gives two
        /// elements, and a '\r' before a break stays on its line.
        /// </summary>
        public static Stack CreateMutilineStack(string content)
        {
            if(string.IsNullOrEmpty(content))
                return new Stack(Empty);

            var lines = content.Split('\n');

            return new Stack(lines.Select(s=> new StringElement(s)).ToArray());
        }
    }

    public class HtmlStringElement : StringElement
    {
        /// <summary>
        /// The body is kept both as the string Content and as Body.
        /// </summary>
        public HtmlStringElement(string body)
            : base(body)
        {
            Body = body;
        }

        public string Body { get; private set; }
    }
}
