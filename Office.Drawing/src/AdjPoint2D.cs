/*
 * Holds a path point whose x and y stay as the raw attribute strings, so they round-trip unchanged
 * through ReadXmlAs and WriteXmlAs. Only ToPoint parses them, as EMU longs, into a WPF point.
 */
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
	public class AdjPoint2D : IOfficeXmlSerializableAs
	{
		private string x, y;

		public string X
		{
			get { return x; }
			set { x = value; }
		}


		public string Y
		{
			get { return y; }
			set { y = value; }
		}

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (var r = context.Read(name))
			{
				X = r.GetString("x");
				Y = r.GetString("y");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (var  w = context.Write(name)){
				w.SetString("x", X);
				w.SetString("y", Y);
			}
		}

		internal System.Windows.Point ToPoint()
		{
			// long.Parse throws on text that is not an integer, so ToPoint needs X and Y to hold
			// whole EMU values.
			return new System.Windows.Point(EmuConverter.FromEmu(long.Parse(X)), EmuConverter.FromEmu(long.Parse(Y)));
		}
	}
}
