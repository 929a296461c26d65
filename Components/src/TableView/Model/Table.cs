using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Data.Store;

namespace Components.TableView.Model {

	/// <summary>
	/// An editable table: its <see cref="Column"/>s, its <see cref="Row"/>s and the images the
	/// cells refer to by key. Disposing the table disposes its rows and images.
	/// </summary>
	public class Table : IReadOnlyTable, IDisposable {

		public Table() {
			Columns = new List<Column>();
			Rows = new RowCollection();
			ImageList = new ImageList();
		}

		public Table(IEnumerable<Column> columns)
			: this() {
			Columns.AddRange(columns);
		}

		public List<Column> Columns { get; private set; }

		public RowCollection Rows { get; private set; }

		/// <summary>
		/// The images shown in cells, by the cells' image keys.
		/// </summary>
		public ImageList ImageList { get; private set; }

		/// <summary>
		/// Rows show a check box for including them in reports.
		/// </summary>
		public bool CheckBoxes { get; set; }

		/// <summary>
		/// Rows show their number.
		/// </summary>
		public bool Indecies { get; set; }

		/// <summary>
		/// The model collection the rows show; null for tables not built from one.
		/// </summary>
		public virtual IModelCollection GetCollection() {
			return null;
		}

		IEnumerable<Column> IReadOnlyTable.Columns {
			get { return Columns; }
		}

		IEnumerable<Row> IReadOnlyTable.Rows {
			get { return Rows; }
		}

		public virtual void Dispose() {
			foreach (var row in Rows)
				row.Dispose();
			Rows.Clear();
			ImageList.Dispose();
		}
	}

	/// <summary>
	/// The rows of a <see cref="Table"/>, with the height they are shown at.
	/// </summary>
	public class RowCollection : List<Row> {

		/// <summary>
		/// Row height in pixels; 0 for the view's default.
		/// </summary>
		public int RowHeight { get; set; }
	}
}
