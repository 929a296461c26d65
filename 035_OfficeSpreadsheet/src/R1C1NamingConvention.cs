using System.Text;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Parsing;
namespace Office.Spreadsheet {
	internal class R1C1NamingConvention : CellNamingConvention {
		public override bool RowBeforeColumn {
			get { return true; }
		}

		/// <summary>
		/// Zero-based row and column become one-based text, and each unlocked part is bracketed;
		/// row 0 unlocked, column 2 locked gives "R[1]C3".
		/// </summary>
		public override string GetText(CellReferenceToken token) {
			StringBuilder buffer = new StringBuilder();

			buffer.Append("R");
			if (!token.LockRow) buffer.Append('[');
			buffer.Append(token.Row + 1);
			if (!token.LockRow) buffer.Append(']');

			buffer.Append("C");
			if (!token.LockColumn) buffer.Append('[');
			buffer.Append(token.Column + 1);
			if (!token.LockColumn) buffer.Append(']');

			return buffer.ToString();
		}
	}
}
