/*
 * Reads and writes a clrMapOvr element, which carries either an empty masterClrMapping or a full
 * overrideClrMapping; a null ColorMapping stands for the first case and a non-null one for the
 * second.
 */
using System;

namespace Office.Drawing
{
	using Office.Core.Serialization;
	using Office.Drawing.Serialization;

	public class ColorMappingOverride : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		public void ReadXml(ReadContext context)
		{
			using (var c = context.ReadAndSwitch("clrMapOvr", "http://schemas.openxmlformats.org/drawingml/2006/main", false))
			{
				// The choice rests on the first child's name; any child other than the two known
				// ones throws NotSupportedException.
				switch (c.ReaderLocalName)
				{
					case "masterClrMapping":
						this.ColorMapping = null;

						// The empty using block consumes the masterClrMapping element without
						// reading anything from it.
						using (var mappingContext = c.Read(c.ReaderLocalName)) { }
						break;

					case "overrideClrMapping":
						this.ColorMapping =  c.ReadElementAs<ColorMapping>("overrideClrMapping");
						break;

					default:
						throw new NotSupportedException();
				}
			}
		}

		public ColorMapping ColorMapping { get; set; }

		public void WriteXml(WriteContext context)
		{
			using (var c = context.WriteAndSwitch("clrMapOvr", DrawingConstants.DrawingNamespace))
			{
				if (this.ColorMapping != null)
					c.WriteElementAs(this.ColorMapping, "overrideClrMapping");
				else
				{
					using (var mappingContext = c.Write("masterClrMapping")) { }
				}
			}
		}

		#endregion
	}
}
