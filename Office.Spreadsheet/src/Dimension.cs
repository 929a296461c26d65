using System;
using System.Collections.Generic;
using System.ComponentModel;
using Office.Spreadsheet.Internals;

namespace Office.Spreadsheet
{
	/// <summary>
	/// What rows and columns share: the position in the sheet, the cells stored along it, a style
	/// record that empty cells fall back to, visibility and the outline group it belongs to.
	/// </summary>
	public abstract class Dimension : INotifyPropertyChanged
	{
		private readonly Worksheet _worksheet;
		private int _index;
		private ChildGroup _group;

		/// <summary>
		/// The stored cells, keyed by their index along this dimension (the column index for a
		/// row, the row index for a column). A merged cell is stored under each index it covers.
		/// </summary>
		internal readonly Dictionary<int, Cell> _cells = new Dictionary<int, Cell>();

		internal StyleRecord _styleRecord;

		internal Dimension(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		#region Position

		public int Index
		{
			get { return _index; }
			internal set
			{
				if (_index == value)
					return;
				_index = value;
				NotifyPropertyChanged("Index");
				NotifyPropertyChanged("Label");
			}
		}

		public Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		internal Workbook Workbook
		{
			get { return _worksheet.Workbook; }
		}

		public abstract string Label { get; }

		/// <summary>
		/// Height of a row or width of a column, in pixels; 0 when hidden.
		/// </summary>
		public abstract double Length { get; }

		/// <summary>
		/// Distance from the first row or column, in pixels.
		/// </summary>
		internal abstract double Offset { get; }

		internal abstract int MaxValidOffsetIndex { get; set; }

		internal abstract string LengthSrid { get; }

		internal abstract Dimension GetPrevious();

		internal abstract Dimension GetOffseted(CellRelativeAddress address);

		internal abstract bool GetIsSelected();

		#endregion

		#region Cells

		internal int Count
		{
			get { return _cells.Count; }
		}

		internal abstract bool IsEmpty { get; }

		/// <summary>
		/// The stored cells in index order, a merged cell once.
		/// </summary>
		internal IEnumerable<Cell> GetNonEmptyCells()
		{
			List<int> keys = new List<int>(_cells.Keys);
			keys.Sort();
			Cell previous = null;
			foreach (int key in keys)
			{
				Cell cell = _cells[key];
				if (cell == previous)
					continue;
				previous = cell;
				yield return cell;
			}
		}

		#endregion

		#region Style

		internal StyleRecord StyleRecord
		{
			get { return _styleRecord; }
		}

		public Borders Borders
		{
			get { return _styleRecord == null ? null : _styleRecord.Borders; }
		}

		/// <summary>
		/// Records are interned, so comparing references tells whether anything changes. The
		/// change can be undone.
		/// </summary>
		internal void SetStyleRecordSafe(StyleRecord record)
		{
			if (record == _styleRecord)
				return;
			if (Workbook.UndoEnabled)
				Workbook.AddUndoUnit(new DimensionPropertyUndoUnit(this, DimensionProperty.StyleRecord, _styleRecord));
			_styleRecord = record;
			NotifyPropertyChanged("StyleRecord");
			NotifyPropertyChanged("Borders");
		}

		internal void ClearStyleRecord()
		{
			SetStyleRecordSafe(null);
		}

		internal void SetStyle(CellStyle style)
		{
			StyleRecord record = new StyleRecord();
			record.Parent = style.Record;
			SetStyleRecordSafe(Workbook.StyleSheet.StyleRecords.GetItem(record));
		}

		/// <summary>
		/// The value a cell of this dimension shows when it has no style of its own.
		/// </summary>
		internal object GetCellValue(CellProperty property)
		{
			if (_styleRecord == null)
				return StyleRecord.GetDefault(property);
			return _styleRecord.GetCellValue(property);
		}

		internal void SetCellValue(CellProperty property, object value)
		{
			StyleRecord record = _styleRecord == null ? new StyleRecord() : _styleRecord.Clone();
			record.SetCellValue(property, value);
			SetStyleRecordSafe(Workbook.StyleSheet.StyleRecords.GetItem(record));
		}

		/// <summary>
		/// Changes the borders through a copy of the current ones.
		/// </summary>
		internal void SetBorder(Action<Borders> change)
		{
			Borders borders = Borders == null ? new Borders() : Borders.Clone();
			change(borders);
			SetCellValue(CellProperty.Borders, borders);
		}

		internal void SetDimensionProperty(DimensionProperty property, object value)
		{
			switch (property)
			{
				case DimensionProperty.StyleRecord:
					SetStyleRecordSafe((StyleRecord)value);
					break;
				default:
					throw new NotSupportedException();
			}
		}

		#endregion

		#region Visibility and outline

		internal abstract bool IsHidden { get; set; }

		/// <summary>
		/// Shown unless hidden itself or inside a collapsed outline group.
		/// </summary>
		public bool IsVisible
		{
			get { return !IsHidden && (_group == null || _group.IsVisibleAndExpanded); }
		}

		/// <summary>
		/// The innermost outline group holding this dimension, or null.
		/// </summary>
		internal ChildGroup Group
		{
			get { return _group; }
			set
			{
				_group = value;
				NotifyPropertyChanged("OutlineLevel");
			}
		}

		internal int OutlineLevel
		{
			get { return _group == null ? 0 : _group.Depth; }
		}

		/// <summary>
		/// True for the dimension right after a collapsed group: that is where the file keeps the
		/// collapsed flag.
		/// </summary>
		internal bool Collapsed
		{
			get
			{
				if (Index == 0)
					return false;
				Dimension previous = GetPrevious();
				for (ChildGroup group = previous.Group; group != null; group = group.Parent as ChildGroup)
				{
					if (group.Last == previous && !group.IsExpanded)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// A group holding this dimension was expanded or collapsed: the offsets from here on are
		/// worked out again.
		/// </summary>
		internal void ApplyGroupVisibility()
		{
			if (MaxValidOffsetIndex > Index)
				MaxValidOffsetIndex = Index;
			NotifyPropertyChanged("IsVisible");
			NotifyPropertyChanged("Length");
		}

		#endregion

		/// <summary>
		/// Raised when the row or column is deleted from the sheet.
		/// </summary>
		public event EventHandler Deleted;

		internal void OnDeleted()
		{
			EventHandler handler = Deleted;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal void NotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
