using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The fill of a text underline: the fill of the text (uFillTx) or a fill of its own (uFill).
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.3.12</para>
	public abstract class TextUnderlineFillBase : IOfficeXmlSerializable
	{
		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		/// <summary>
		/// Picks the underline fill from the current element's name. Returns null when the element
		/// is neither, so the caller can go on with what follows.
		/// </summary>
		internal static TextUnderlineFillBase ReadTextUnderlineFill(ReadContext context)
		{
			TextUnderlineFillBase fill;
			switch (context.ReaderLocalName)
			{
				case "uFillTx":
					fill = new TextUnderlineFillFollowText();
					break;
				case "uFill":
					fill = new TextUnderlineFill();
					break;
				default:
					return null;
			}
			fill.ReadXmlCore(context);
			return fill;
		}
	}

	/// <summary>
	/// The underline takes the fill of the text; the element carries no data.
	/// </summary>
	public class TextUnderlineFillFollowText : TextUnderlineFillBase
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("uFillTx")) { }
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("uFillTx")) { }
		}
	}

	/// <summary>
	/// The underline has a fill of its own.
	/// </summary>
	public class TextUnderlineFill : TextUnderlineFillBase
	{
		public FillProperties FillProperties { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("uFill"))
			{
				FillProperties = FillProperties.ReadFillProperties(c);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("uFill"))
			{
				c.WriteOptionalElement(FillProperties);
			}
		}
	}
}
