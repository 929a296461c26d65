/*
 * Shows a DataTable in a grid with an optional leading checkbox column, a text search, and export
 * and decode buttons. SetGridData stores the table in _source, which the handlers later read, so
 * it must be called before checking or exporting. Checkbox changes and the Space key update the
 * isSelected column and then recompute IsAllChecked. Search text becomes a RowFilter on the
 * table's default view, and export and decode hand work to actions supplied by the caller.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Windows.Controls;
using Microsoft.Win32;
namespace WPFComponents.DatabaseView
{
	/// <summary>
	/// Interaction logic for WpfDatabaseView.xaml
	/// </summary>
	public partial class WpfDatabaseView
	{
		private const string IS_SELECTED = "isSelected";

		public static readonly DependencyProperty TableListProperty =
			DependencyProperty.Register("Tables", typeof(CollectionView),
				typeof(WpfDatabaseView), new UIPropertyMetadata(null));

		private DataTable _source;
		public WpfDatabaseView()
		{
			InitializeComponent();
		}

		public bool AddIsSelectedColumn { get; set; }
		public CollectionView Tables
		{
			get { return (CollectionView)GetValue(TableListProperty); }
			set { SetValue(TableListProperty, value); }
		}

		public static readonly DependencyProperty IsAllCheckedProperty =
			DependencyProperty.Register("IsAllChecked", typeof(bool),
				typeof(WpfDatabaseView), new UIPropertyMetadata(true));
		
		public bool IsAllChecked
		{
			get { return (bool)GetValue(IsAllCheckedProperty); }
			set { SetValue(IsAllCheckedProperty, value); }
		}
		
		public Action<DataTable, string> ExportToExcelAction { get; set; }

		public Action DecodeAction { get; set; }

		public void SetColumnsReadOnly(bool isReadOnly)
		{
			foreach (var column in grid.Columns)
			{
				column.IsReadOnly = isReadOnly;
			}
		}

		/// <summary>
		/// Looks up the column by its display position, not its position in the Columns collection;
		/// nothing happens if the index is out of range or no column sits there.
		/// </summary>
		public void SetColumnReadOnly(int index, bool isReadOnly)
		{
			if (grid.Columns.Count > index)
			{
				var column = grid.Columns.FirstOrDefault(c => c.DisplayIndex == index);
				if (column != null)
					column.IsReadOnly = isReadOnly;
			}
		}

		public void SetGridData(DataTable dataSource)
		{
			_source = dataSource;
			// The added column defaults to the current IsAllChecked value, and rows already in the
			// table take that default as well.
			if (!dataSource.Columns.Contains(IS_SELECTED) && AddIsSelectedColumn)
			{
				var column = new DataColumn(IS_SELECTED, typeof(bool))
				{
					DefaultValue = IsAllChecked
				};
				dataSource.Columns.Add(column);
			}
			grid.ItemsSource = dataSource.DefaultView;
			SetColumnsReadOnly(true);
            
			// Matched by header text and moved to position 0 first, so that the following
			// SetColumnReadOnly(0, false) unlocks only this column.
			var isSelectedColumn = grid.Columns.FirstOrDefault(col => col.Header.ToString() == IS_SELECTED);
			if (isSelectedColumn != null)
			{
				isSelectedColumn.DisplayIndex = 0;
				SetColumnReadOnly(0, false);
				isSelectedColumn.Width = 40;
                isSelectedColumn.HeaderTemplate = TryFindResource("SellectAllHeader") as DataTemplate;
                isSelectedColumn.CellStyle = TryFindResource("IsSelectedCellStyle") as Style;
			}
		}

		private void RowSelected_Checked(object sender, RoutedEventArgs e)
		{
			// Reacts only when the event started on a CheckBox itself, not on a type derived from
			// it.
			if (e.OriginalSource.GetType() == typeof(CheckBox))
			{
				EvalueateAllChecked();
			}
		}

		private void CheckBoxHeader_Checked(object sender, RoutedEventArgs e)
		{
			var checkedBox = sender as CheckBox;
			if (checkedBox != null)
				foreach (DataRow row in _source.Rows)
				{
					row[IS_SELECTED] = checkedBox.IsChecked;
				}
		}

		private void grid_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Space:
					// Flips each selected row's flag, so a row with true becomes false, then
					// recomputes the all-checked state once.
					for (int index = 0; index < grid.SelectedItems.Count; index++)
					{
						var row = (DataRowView)grid.SelectedItems[index];
						row[IS_SELECTED] = !(bool)row[IS_SELECTED];
					}
					EvalueateAllChecked();
					break;
				case Key.Left:
				case Key.Right:
					e.Handled = true;
					break;
			}
		}

		private void EvalueateAllChecked()
		{
			// Selects the rows whose flag is false; IsAllChecked is true only when there are none,
			// which includes an empty table.
			IsAllChecked = _source.Select(string.Format("{0}=0", IS_SELECTED)).Length == 0;
		}

		/// <summary>
		/// Wraps LIKE wildcards and brackets in brackets so they match literally; for example "5%"
		/// becomes "5[%]".
		/// </summary>
		private static string EscapeLikeValue(string value)
		{
			var builder = new StringBuilder(value.Length);
			foreach (var c in value)
			{
				if (c == '[' || c == ']' || c == '*' || c == '%')
					builder.Append('[').Append(c).Append(']');
				else
					builder.Append(c);
			}
			return builder.ToString();
		}

		private string GetFilter(string value)
		{
			if (_source == null)
				return string.Empty;

			// Quotes are doubled before escaping so the value stays inside the single-quoted LIKE
			// literal.
			var stringValue = EscapeLikeValue(value.Replace("'", "''"));

			double num;
			var builder = new StringBuilder();
			if (string.IsNullOrEmpty(stringValue))
			{
				_source.DefaultView.RowFilter = string.Empty;
				return String.Empty;
			}

			foreach (DataColumn column in _source.Columns)
			{
				if (column.DataType != typeof(string))
				{
					// Non-string columns join the filter only when the text parses as a number,
					// and their values are converted to strings, so "5" matches an integer 15.
					if (double.TryParse(stringValue, out num))
					{
						if (builder.Length != 0)
							builder.Append(" OR ");

						builder.AppendFormat("Convert({0}, 'System.String') LIKE '%{1}%'", string.Format("[{0}]", column.ColumnName), stringValue);
					}
				}
				else
				{
					if (builder.Length != 0)
						builder.Append(" OR ");
					builder.AppendFormat("[{0}] LIKE '%{1}%'", column.ColumnName, stringValue);
				}
			}
			return builder.ToString();
		}
		private void SearchBox_TextChanged(object sender, EventArgs e)
		{
			if (_source != null)
			{
				var filter = GetFilter(searchBox.Text);
				_source.DefaultView.RowFilter = filter;
			}
		}

		private void ExportToExcel_Click(object sender, RoutedEventArgs e)
		{
			// Commits any pending edit so the table passed to the action includes it.
			grid.CommitEdit();
			if (ExportToExcelAction != null)
			{
				var dialog = new SaveFileDialog { DefaultExt = ".csv", Filter = "CSV documents (.csv)|*.csv" };

				// Show save file dialog box
				var result = dialog.ShowDialog();

				// Process save file dialog box results
				if (result == true)
				{
					// Save document 
					var filename = dialog.FileName;

					ExportToExcelAction(_source, filename);
				}
			}
		}
		

		private void Decode_Click(object sender, RoutedEventArgs e)
		{
			if (DecodeAction != null)
				DecodeAction();
		}

		public void ClearFilter()
		{
			// Once SearchBox_TextChanged handles this change, the empty text yields an empty
			// filter and all rows show.
			searchBox.Text = string.Empty;
		}
	}
}
