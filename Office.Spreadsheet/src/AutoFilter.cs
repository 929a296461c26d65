using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A filter over a range whose first row holds the headers: each filtered column lets some of
	/// its cells pass, and the rows below the headers where any column does not are hidden.
	/// </summary>
	public class AutoFilter : IOfficeXmlSerializable
	{
		private readonly List<FilterColumn> _filterColumns = new List<FilterColumn>();
		private Range _range;

		public AutoFilter()
		{
		}

		public AutoFilter(Range range)
		{
			_range = range;
		}

		public Range Range
		{
			get { return _range; }
		}

		public List<FilterColumn> FilterColumns
		{
			get { return _filterColumns; }
		}

		public SortState SortState { get; set; }

		public ExtensionElement Extension { get; set; }

		/// <summary>
		/// Shows the rows below the headers whose cells pass every filter, hides the others.
		/// </summary>
		internal void Apply()
		{
			if (_range == null || _range.RowSpan < 2)
				return;
			Worksheet worksheet = _range.Worksheet;
			int top = _range.Row + 1;
			int bottom = _range.Row + _range.RowSpan - 1;
			for (int row = top; row <= bottom; row++)
			{
				bool visible = true;
				foreach (FilterColumn column in _filterColumns)
				{
					if (column.Filter == null || column.Column == null)
						continue;
					if (!column.Filter.GetValue(worksheet[row, column.Column.Index]))
					{
						visible = false;
						break;
					}
				}
				worksheet.Rows[row].IsHidden = !visible;
			}
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			Worksheet worksheet = context.GetData<Worksheet>();
			using (ReadContext c = context.Read("autoFilter"))
			{
				string reference = c.GetOptionalString("ref");
				if (reference != null && worksheet != null)
					_range = worksheet.GetRange(reference);
				_filterColumns.Clear();
				while (c.ReaderLocalName == "filterColumn")
				{
					FilterColumn column = new FilterColumn(this, _range);
					((IOfficeXmlSerializable)column).ReadXml(c);
					_filterColumns.Add(column);
				}
				SortState = c.ReadOptionalElement<SortState>("sortState");
				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("autoFilter"))
			{
				if (_range != null)
					c.SetString("ref", _range.Label);
				foreach (FilterColumn column in _filterColumns)
					c.WriteElement(column);
				c.WriteOptionalElement(SortState);
				c.WriteOptionalElement(Extension);
			}
		}
	}
}
