/*
 * Declares the base for the three bullet size kinds and defines one of them, a size given as a
 * percentage. ReadTextBulletSize dispatches on the current element name to the matching subclass
 * through ReadElement. Each subclass reads and writes its own element in ReadXmlCore and
 * WriteXmlCore, and the interface methods forward to those.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{

	/// <summary>
	/// The absolute size of the bullet.
	/// </summary>
	public abstract class TextBulletSize : IOfficeXmlSerializable
	{
		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			this.ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			this.WriteXmlCore(context);
		}

		internal static TextBulletSize ReadTextBulletSize(ReadContext context)
		{
			switch (context.ReaderLocalName)
			{
				case "buSzTx":
					return context.ReadElement<TextBulletSizeFollowText>();
				case "buSzPct":
					return context.ReadElement<TextBulletSizePercent>();
				case "buSzPts":
					return context.ReadElement<TextBulletSizePoint>();
				default:
					// Any other element name yields null and the size is left unset.
					return null;
			}
		}
	}

	/// <summary>
	/// Size of the bullet as a percentage of text size.
	/// </summary>
	public class TextBulletSizePercent : TextBulletSize
	{
		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Holds the val attribute's integer exactly as read, with no scaling or range check.
		/// </summary>
		int percent;

		/// <summary>
		/// Gets or sets the percent.
		/// </summary>
		/// <value>The percent.</value>
		public int Percent
		{
			get { return percent; }
			set { percent = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("buSzPct"))
			{
				// val is read with GetInteger rather than an optional read with a default.
				this.Percent = c.GetInteger("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("buSzPct"))
			{
				c.SetInteger("val", this.Percent);
			}
		}

		#endregion
	}
}
