using System;
using System.Collections.Generic;
using Office.Chart;
using Office.Core.Serialization;
using ExtensionElement = Office.Core.Serialization.ExtensionElement;

namespace Office.Spreadsheet.Chart
{
	/// <summary>
	/// Chart string reference whose texts come from a worksheet range, such as series names and
	/// category labels. The cache written to the file is rebuilt from the range's cells.
	/// </summary>
	internal class RangeStringReference : StringReference
	{
		private InvalidRange _invalidRange;
		private StringData _cache;

		protected override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("strRef"))
			{
				string f = c.ReadElementString("f");
				Workbook workbook = context.GetData<Workbook>();
				Worksheet worksheet = context.GetData<Worksheet>();
				// As for numeric references, the formula is parsed once the whole workbook has
				// been read: against the sheet being read if there is one, otherwise the workbook.
				c.GetData<WorkbookResolver>().ResolveActions.Add(delegate
				{
					if (worksheet != null)
						setRange(new InvalidRange(worksheet, f));
					else
						setRange(new InvalidRange(workbook, f));
				});
				_cache = c.ReadOptionalElementAs<StringData>("strCache");
				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		/// <summary>
		/// Writes the current texts of the range, or the cache that was read when the formula does
		/// not resolve.
		/// </summary>
		protected override void WriteData(WriteContext context)
		{
			StringData data = _cache;
			if (_invalidRange != null && _invalidRange.Range != null)
			{
				data = new StringData();
				data.StringValues.AddRange(StringValues);
			}
			context.WriteOptionalElementAs(data, "strCache");
		}

		public override string Formula
		{
			get { return _invalidRange == null ? null : _invalidRange.Formula; }
		}

		/// <summary>
		/// The displayed text of each non-empty cell, indexed by its offset from the top-left
		/// cell (rows plus columns, so B5 in a column starting at B2 has index 3).
		/// </summary>
		public override IEnumerable<StringValue> StringValues
		{
			get
			{
				if (_invalidRange == null || _invalidRange.Range == null)
				{
					if (_cache != null)
						foreach (StringValue value in _cache.StringValues)
							yield return value;
					yield break;
				}
				Range range = _invalidRange.Range;
				foreach (Cell cell in range.GetNonEmptyCells())
				{
					int index = (cell.Row.Index - range.TopLeft.Row.Index) +
					            (cell.Column.Index - range.TopLeft.Column.Index);
					yield return new StringValue(index, cell.FormattedValue) { Parent = this };
				}
			}
		}

		private void setRange(InvalidRange range)
		{
			_invalidRange = range;
			if (range.Range == null)
				return;
			range.Range.CellValueChanged += range_CellValueChanged;
			NotifyPropertyChanged("Values");
		}

		private void range_CellValueChanged(object sender, EventArgs e)
		{
			OnValueChanged();
		}
	}
}
