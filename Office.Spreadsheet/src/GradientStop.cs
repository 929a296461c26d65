/*
 * One stop of a gradient fill, made of a position and a color, serialized as a stop element with a
 * color child and convertible to a WPF stop.
 */
using Office.Core.Serialization;
using System.Windows.Media;
using Office.Drawing;

namespace Office.Spreadsheet
{
	public class GradientStop : IOfficeXmlSerializable
	{
		SpreadsheetColor _color;
		public SpreadsheetColor Color
		{
			get { return _color; }
			set { _color = value; }
		}

		double _position;
		public double Position
		{
			get { return _position; }
			set { _position = value; }
		}
		/// <summary>
		/// Implemented explicitly, so ReadXml and WriteXml are reachable only through
		/// IOfficeXmlSerializable.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext rc = context.Read("stop")) {
				Position = rc.GetDouble("position");
				Color = SpreadsheetColor.ReadColor("color", rc);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext wc = context.Write("stop")) {
				wc.SetDouble("position", Position);
				Color.WriteXmlAs("color", wc);
			}
		}

		/// <summary>
		/// Theme colors are resolved against the given scheme, and Position passes through
		/// unchanged as the WPF offset.
		/// </summary>
		internal System.Windows.Media.GradientStop ToWPFGradientStop(ColorScheme colorScheme) {
			return new System.Windows.Media.GradientStop(Color.GetColor(colorScheme), Position);
		}
	}
}
