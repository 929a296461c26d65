using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Effects given as a container of effects (effectDag), the alternative to the flat
	/// EffectList.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.25</para>
	public class EffectContainerProperties : EffectProperties
	{
		EffectContainer container = new EffectContainer();

		public EffectContainer Container
		{
			get { return container; }
			set { container = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			container = new EffectContainer();
			((IOfficeXmlSerializableAs)container).ReadXmlAs("effectDag", context);
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			context.WriteElementAs(container, "effectDag");
		}
	}
}
