using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	/// <summary>
	/// A video file that is stored externally which is played over the duration of the media object.
	/// </summary>
	public class VideoFile : MediaObject
	{
		internal const string xmlName = "videoFile";

		#region Members of Office.Drawing.Media.MediaObject

		OfficeArtExtensionList extLst;
		string target;

		/// <summary>
		/// Reads the XML object representation.
		/// </summary>
		public override void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + VideoFile.xmlName))
			{
				string relId = c.GetString(Office.Core.Serialization.OfficeConstants.RelationshipNamespace + "link");
				// The attribute holds only a relationship id. The resolved target URI is kept
				// instead, because the id is not reused when writing.
				target = c.Part.GetRelationship(relId).TargetUri.ToString();
				extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		/// <summary>
		/// Writes the XML object representation.
		/// </summary>
		public override void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + VideoFile.xmlName))
			{
				// Every write adds a new external relationship to the part, so writing the same
				// object twice gives two relationships.
				var rel = c.CreateExternalRelationship(target, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/video");
				c.SetString(Office.Core.Serialization.OfficeConstants.RelationshipNamespace + "link", rel.Id);
				c.WriteOptionalElement(extLst);
			}
		}

		#endregion
	}
}
