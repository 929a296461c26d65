using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Refers to an effect container by its name (ref).
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.24</para>
	public class EffectReference : Effect
	{
		public string Reference { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("effect"))
			{
				Reference = r.GetString("ref");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("effect"))
			{
				w.SetString("ref", Reference);
			}
		}
	}
}
