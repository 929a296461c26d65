namespace Components.TableView.Model {

	/// <summary>
	/// A cell of a <see cref="Row"/>: its value, the text shown for it and an optional image key.
	/// </summary>
	public class Cell {

		public Cell() {
		}

		/// <summary>
		/// The text starts as the value's own text; empty for null.
		/// </summary>
		public Cell(object value) {
			Value = value;
			Text = value == null ? string.Empty : value.ToString();
		}

		public Cell(string text, string imageKey) {
			Value = text;
			Text = text;
			ImageKey = imageKey;
		}

		public object Value { get; set; }

		public string Text { get; set; }

		public string ImageKey { get; set; }

		/// <summary>
		/// Called when the cell becomes selected; multiValueIndex is the value chosen in a
		/// multi-value cell, 0 otherwise.
		/// </summary>
		protected virtual void OnSelect(int multiValueIndex) {
		}
	}
}
