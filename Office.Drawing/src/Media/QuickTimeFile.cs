using Office.Core.Serialization;

namespace Office.Drawing.Media
{
	/// <summary>
	/// A QuickTime file that is stored externally, played over the duration of the media object.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.3.4</para>
	public class QuickTimeFile : MediaObject
	{
		internal const string xmlName = "quickTimeFile";

		OfficeArtExtensionList extLst;
		string target;

		/// <summary>
		/// As for VideoFile, the target the r:link relationship points to is kept, and writing
		/// makes a new external relationship to it.
		/// </summary>
		public override void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + QuickTimeFile.xmlName))
			{
				string relId = c.GetString(OfficeConstants.RelationshipNamespace + "link");
				target = c.Part.GetRelationship(relId).TargetUri.ToString();
				extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public override void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Office.Drawing.Serialization.DrawingConstants.DrawingNamespace + QuickTimeFile.xmlName))
			{
				var rel = c.CreateExternalRelationship(target, Office.Drawing.Serialization.DrawingConstants.videoRelationship);
				c.SetString(OfficeConstants.RelationshipNamespace + "link", rel.Id);
				c.WriteOptionalElement(extLst);
			}
		}
	}
}
