/*
 * Represents a point whose element name is chosen by the caller, stored as required 64-bit x and y
 * attributes. X and Y hold the values after EmuConverter.FromEmu, and writing converts them back
 * with EmuConverter.ToEmu. Taking the name as a parameter lets one type serve under different
 * element names.
 */
using Office.Core.Serialization;
using System.Xml.Serialization;
using Office.Drawing;
using System.Xml.Schema;
using Office.Drawing.Internals;
using System.Diagnostics.Contracts;

namespace Office.Drawing
{
	public class Point2D: IOfficeXmlSerializableAs
	{
		#region Public Properties

		double x;

		public double X
		{
			get { return x; }
			set { x = value; }
		}

		double y;

		public double Y
		{
			get { return y; }
			set { y = value; }
		}

		#endregion

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs( string name, Core.Serialization.ReadContext context )
		{
			using (ReadContext reader = context.Read(name))
			{
				X = EmuConverter.FromEmu(reader.GetInteger64("x"));
				Y = EmuConverter.FromEmu(reader.GetInteger64("y"));
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs( string name, Core.Serialization.WriteContext context )
		{
			using (WriteContext writer = context.Write(name))
			{
				writer.SetInteger64("x", EmuConverter.ToEmu(X));
				writer.SetInteger64("y", EmuConverter.ToEmu(Y));
			}
		}

		#endregion
	}
}
