using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	/// <summary>
	/// An audio file that is stored externally, played over the duration of the media object.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.3.2</para>
	public class AudioFile : MediaObject
	{
		internal const string xmlName = "audioFile";

		OfficeArtExtensionList extLst;
		string target;
		string contentType;

		/// <summary>
		/// As for VideoFile, the target the r:link relationship points to is kept, and writing
		/// makes a new external relationship to it.
		/// </summary>
		public override void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + AudioFile.xmlName))
			{
				string relId = c.GetString(OfficeConstants.RelationshipNamespace + "link");
				contentType = c.GetOptionalString("contentType");
				target = c.Part.GetRelationship(relId).TargetUri.ToString();
				extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public override void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + AudioFile.xmlName))
			{
				var rel = c.CreateExternalRelationship(target, Office.Drawing.Serialization.DrawingConstants.audioRelationship);
				c.SetString(OfficeConstants.RelationshipNamespace + "link", rel.Id);
				c.SetOptionalString("contentType", contentType);
				c.WriteOptionalElement(extLst);
			}
		}
	}
}
