using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	/// <summary>
	/// A stretch of an audio CD, from a start to an end track and time.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.3.1</para>
	public class AudioCD : MediaObject
	{
		internal const string xmlName = "audioCD";

		AudioCDTime start;
		AudioCDTime end;
		OfficeArtExtensionList extLst;

		public override void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + AudioCD.xmlName))
			{
				start = c.ReadElementAs<AudioCDTime>("st");
				end = c.ReadElementAs<AudioCDTime>("end");
				extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public override void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + AudioCD.xmlName))
			{
				c.WriteElementAs(start, "st");
				c.WriteElementAs(end, "end");
				c.WriteOptionalElement(extLst);
			}
		}
	}
}
