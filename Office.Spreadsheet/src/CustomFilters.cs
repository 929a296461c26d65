using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// One or two custom conditions on a column, joined by "and" or by "or".
	/// </summary>
	public class CustomFilters : Filter
	{
		private readonly List<CustomFilter> _filters = new List<CustomFilter>();

		const string xmlName = "customFilters";

		/// <summary>
		/// True when a cell must meet every condition, false when one is enough.
		/// </summary>
		public bool And { get; set; }

		public List<CustomFilter> Filters
		{
			get { return _filters; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				And = c.GetOptionalBoolean("and", false);
				_filters.Clear();
				while (c.ReaderLocalName == "customFilter")
					_filters.Add(c.ReadElement<CustomFilter>());
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write(xmlName))
			{
				c.SetOptionalBoolean("and", And, false);
				foreach (CustomFilter filter in _filters)
					c.WriteElement(filter);
			}
		}

		/// <summary>
		/// With no conditions every cell passes.
		/// </summary>
		internal override bool GetValue(Cell cell)
		{
			if (_filters.Count == 0)
				return true;
			foreach (CustomFilter filter in _filters)
			{
				bool match = filter.Matches(cell);
				if (And && !match)
					return false;
				if (!And && match)
					return true;
			}
			return And;
		}
	}
}
