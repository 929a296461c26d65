using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The shared string table of a workbook part: each text is stored once and cells refer to it
	/// by index. An item is a plain string, or a rich text paragraph when it has runs.
	/// </summary>
	internal class SharedStrings : IOfficeXmlSerializable
	{
		private readonly List<object> _items = new List<object>();
		private readonly Dictionary<string, int> _indexes = new Dictionary<string, int>();
		private readonly Dictionary<RichTextParagraph, int> _paragraphIndexes = new Dictionary<RichTextParagraph, int>();

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// The string, or the rich text paragraph, at the index.
		/// </summary>
		public object this[int index]
		{
			get { return _items[index]; }
		}

		/// <summary>
		/// The index of the text, which is added when it is not held yet.
		/// </summary>
		public int GetIndex(string text)
		{
			int index;
			if (!_indexes.TryGetValue(text, out index))
			{
				index = _items.Count;
				_items.Add(text);
				_indexes.Add(text, index);
			}
			return index;
		}

		public int GetIndex(RichTextParagraph paragraph)
		{
			int index;
			if (!_paragraphIndexes.TryGetValue(paragraph, out index))
			{
				index = _items.Count;
				_items.Add(paragraph);
				_paragraphIndexes.Add(paragraph, index);
			}
			return index;
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("sst"))
			{
				while (c.ReaderLocalName == "si")
				{
					// Every item keeps its place, even a text held twice, so the indexes of the
					// cells stay right.
					RichTextParagraph paragraph = c.ReadElementAs<RichTextParagraph>("si");
					int index = _items.Count;
					if (paragraph.Runs.Count == 0)
					{
						string text = paragraph.Text;
						_items.Add(text);
						if (!_indexes.ContainsKey(text))
							_indexes.Add(text, index);
					}
					else
					{
						_items.Add(paragraph);
						_paragraphIndexes.Add(paragraph, index);
					}
				}
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("sst"))
			{
				c.SetInteger("uniqueCount", _items.Count);
				foreach (object item in _items)
				{
					RichTextParagraph paragraph = item as RichTextParagraph;
					if (paragraph != null)
					{
						c.WriteElementAs(paragraph, "si");
						continue;
					}
					using (WriteContext si = c.Write("si"))
					using (WriteContext t = si.Write("t"))
						t.WritePreservedString((string)item);
				}
			}
		}
	}
}
