/*
 * Holds an underline-line choice for text, of which the uLnTx form is handled.
 * ReadTextUnderlineLine dispatches on the current element name, and writing delegates to the held
 * TextUnderlineLineFollowText.
 */
using System;

using Office.Core.Serialization;

namespace Office.Drawing
{
	public class TextUnderlineLine : IOfficeXmlSerializable
	{
		TextUnderlineLineFollowText uLnTx;

		public TextUnderlineLineFollowText TextUnderlineLineFollowText
		{
			get { return uLnTx; }
			set { uLnTx = value; }
		}

		#region IOfficeXmlSerializable メンバ

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			throw new NotImplementedException ();
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			if (TextUnderlineLineFollowText != null) {
				context.WriteElement (TextUnderlineLineFollowText);
				return;
			}
			throw new NotImplementedException ();
		}

		#endregion

		internal static TextUnderlineLine ReadTextUnderlineLine(ReadContext cc)
		{
			switch (cc.ReaderLocalName) {
				case "uLnTx":
					return new TextUnderlineLine () { TextUnderlineLineFollowText = cc.ReadElement<TextUnderlineLineFollowText> () };
				case "uLn":
					throw new NotImplementedException ();
			}
			// Any other element name returns null without reading, so the caller can treat the
			// underline line as absent.
			return null;
		}
	}
}
