using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Blends the effects of a container with the object by a blend mode.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.12</para>
	public class BlendEffect : Effect
	{
		public BlendMode Blend { get; set; }

		public EffectContainer Container { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("blend"))
			{
				Blend = r.GetEnum<BlendMode>("blend");
				Container = r.ReadElement<EffectContainer>();
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("blend"))
			{
				w.SetEnum("blend", Blend);
				w.WriteElement(Container);
			}
		}
	}
}
