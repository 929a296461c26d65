using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Sets alpha to full where it is at or above the threshold and to zero below it.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.1</para>
	public class AlphaBiLevelEffect : Effect
	{
		/// <summary>
		/// The threshold in thousandths of a percent, required.
		/// </summary>
		public int Threshold { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("alphaBiLevel"))
			{
				Threshold = r.GetInteger("thresh");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("alphaBiLevel"))
			{
				w.SetInteger("thresh", Threshold);
			}
		}
	}
}
