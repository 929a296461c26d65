using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A custom dash pattern (custDash): a list of dash-and-gap pairs.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.21</para>
	public class CustomDashProperties : LineDashProperties
	{
		readonly List<DashStop> stops = new List<DashStop>();

		public List<DashStop> DashStops
		{
			get { return stops; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("custDash"))
			{
				stops.Clear();
				stops.AddRange(r.ReadOptionalWhile<DashStop>("ds"));
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("custDash"))
			{
				w.WriteElements(stops);
			}
		}
	}
}
