using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Represents a bi-level effect with a threshold.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.10</para>
	public class BiLevelEffect : Effect
	{
		int thresh;

		/// <summary>
		/// Gets or sets the value of the threshold.
		/// </summary>
		public int Thresh
		{
			get { return thresh; }
			set { thresh = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("biLevel"))
			{
				// "thresh" is required on read and is always written.
				this.Thresh = c.GetInteger("thresh");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("biLevel"))
			{
				c.SetInteger("thresh", this.Thresh);
			}
		}
	}
}
