using System;
using System.Collections.Generic;

namespace Components.TableView.Model {

	/// <summary>
	/// A row of an <see cref="IReadOnlyTable"/>: one <see cref="Cell"/> per column, in column
	/// order.
	/// </summary>
	public class Row : IDisposable {

		/// <summary>
		/// Backing field of Checked, for rows that set their first state without a notice.
		/// </summary>
		protected bool _checked;

		public Row() {
			Cells = new List<Cell>();
		}

		public Row(IEnumerable<Cell> cells) {
			Cells = new List<Cell>(cells);
		}

		public List<Cell> Cells { get; private set; }

		/// <summary>
		/// Whether the row is included in reports; changing it calls OnCheckStateChange.
		/// </summary>
		public bool Checked {
			get { return _checked; }
			set {
				if (_checked == value)
					return;
				_checked = value;
				OnCheckStateChange();
			}
		}

		/// <summary>
		/// Raised by Update, when the row's cells changed and are to be shown again.
		/// </summary>
		public event EventHandler Updated;

		public void Update() {
			var handler = Updated;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called when the row becomes the selected row.
		/// </summary>
		protected virtual void OnSelect() {
		}

		protected virtual void OnCheckStateChange() {
		}

		/// <summary>
		/// Called when the row is double-clicked.
		/// </summary>
		protected virtual void OnDoubleClick() {
		}

		public virtual void Dispose() {
			Updated = null;
		}
	}
}
