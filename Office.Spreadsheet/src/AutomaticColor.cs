using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The automatic colour: the window background in a fill, the window text elsewhere. It is
	/// written as auto="1".
	/// </summary>
	public sealed class AutomaticColor : SpreadsheetColor
	{
		private readonly bool _inFill;

		public AutomaticColor(bool inFill)
		{
			_inFill = inFill;
		}

		public override int GetHashCode()
		{
			return _inFill ? 1 : 2;
		}

		public override bool Equals(object obj)
		{
			AutomaticColor other = obj as AutomaticColor;
			return other != null && other._inFill == _inFill;
		}

		public override Color GetColor(ColorScheme colorScheme)
		{
			return _inFill ? Colors.White : Colors.Black;
		}

		internal override void WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				c.SetBoolean("auto", true);
			}
		}
	}
}
