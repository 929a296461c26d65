using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Multiplies alpha by a fixed amount.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.6</para>
	public class AlphaModulateFixedEffect : Effect
	{
		int amount = 100000;

		/// <summary>
		/// The amount in thousandths of a percent; 100000, full alpha, is left out on write.
		/// </summary>
		public int Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("alphaModFix"))
			{
				Amount = r.GetOptionalInteger("amt", 100000);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("alphaModFix"))
			{
				w.SetOptionalInteger("amt", Amount, 100000);
			}
		}
	}
}
