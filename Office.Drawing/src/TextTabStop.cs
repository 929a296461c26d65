using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A single tab stop.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.2.43</para>
	public class TextTabStop : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		TextTabAlignmentType algn;
		int pos;

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public int Position
		{
			get { return pos; }
			set { pos = value; }
		}

		/// <summary>
		/// Specifies the text alignment of text along this text tab stop.
		/// </summary>
		public TextTabAlignmentType Alignment
		{
			get { return algn; }
			set { algn = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("tab"))
			{
				// A missing pos reads as 0 and a missing algn as Left. The same defaults on write
				// leave them out.
				this.Position = c.GetOptionalInteger("pos", 0);
				this.Alignment = c.GetOptionalEnum<TextTabAlignmentType>("algn", TextTabAlignmentType.Left);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("tab"))
			{
				c.SetOptionalInteger("pos", this.Position, 0);
				c.SetOptionalEnum<TextTabAlignmentType>("algn", this.Alignment, TextTabAlignmentType.Left);
			}
		}

		#endregion
	}
}
