/*
 * Represents an alphaMod effect whose only content is one EffectContainer child, read and written
 * inside the alphaMod element.
 */
namespace Office.Drawing
{
	using Office.Core.Serialization;

	public class AlphaModulateEffect : Effect
	{
		#region Properties

		public EffectContainer EffectContainer
		{
			get { return this.effectContainer; }
			set { this.effectContainer = value; }
		}

		#endregion

		#region Effect Members

		internal override void ReadXmlCore(ReadContext context)
		{
			// The container is read as the element's child and replaces any earlier value.
			using (var c = context.Read("alphaMod"))
			{
				this.EffectContainer = c.ReadElement<EffectContainer>();
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using(var c=context.Write("alphaMod"))
			{
				c.WriteElement(this.EffectContainer);
			}
		}

		#endregion

		EffectContainer effectContainer;
	}
}
