using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Replaces one colour with another; useA says whether alpha takes part.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.16</para>
	public class ColorChangeEffect : Effect
	{
		bool useAlpha = true;

		public bool UseAlpha
		{
			get { return useAlpha; }
			set { useAlpha = value; }
		}

		public ColorBase ColorFrom { get; set; }

		public ColorBase ColorTo { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("clrChange"))
			{
				UseAlpha = r.GetOptionalBoolean("useA", true);
				ColorFrom = ColorBase.ReadOptionalColorAs("clrFrom", r);
				ColorTo = ColorBase.ReadOptionalColorAs("clrTo", r);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("clrChange"))
			{
				w.SetOptionalBoolean("useA", UseAlpha, true);
				ColorFrom.WriteXmlAs(w, "clrFrom");
				ColorTo.WriteXmlAs(w, "clrTo");
			}
		}
	}
}
