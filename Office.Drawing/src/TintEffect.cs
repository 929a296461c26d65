using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Shifts colours towards a hue by an amount, both 0 by default.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.60</para>
	public class TintEffect : Effect
	{
		/// <summary>
		/// The hue in degrees.
		/// </summary>
		public double Hue { get; set; }

		/// <summary>
		/// The amount in percent.
		/// </summary>
		public double Amount { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("tint"))
			{
				Hue = r.GetOptionalPositiveFixedAngle("hue", 0);
				Amount = r.GetOptionalPercent("amt", 0);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("tint"))
			{
				w.SetOptionalPositiveFixedAngle("hue", Hue, 0);
				w.SetOptionalPercent("amt", Amount, 0);
			}
		}
	}
}
