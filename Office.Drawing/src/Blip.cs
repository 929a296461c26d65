using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Windows.Media.Imaging;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// An image (blip): the picture is a part of the package that r:embed names, followed by the
	/// effects applied to it. The bytes are kept as read, so a picture that WPF cannot decode
	/// (WMF, EMF) is still written back.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.13</para>
	public class Blip : IOfficeXmlSerializable
	{
		BlipData data = new BlipData();
		readonly List<Effect> effects = new List<Effect>();
		OfficeArtExtensionList extLst;

		/// <summary>
		/// The decoded picture, or null when it could not be decoded.
		/// </summary>
		public BitmapSource Source
		{
			get { return data.Source; }
			set { data = new BlipData(value); }
		}

		public List<Effect> Effects
		{
			get { return effects; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("blip"))
			{
				string id = c.GetOptionalString(OfficeConstants.RelationshipNamespace + "embed");
				if (id != null)
				{
					PackageRelationship relationship = c.Part.GetRelationship(id);
					PackagePart part = c.Part.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));
					// BlipData rewinds the stream, so the picture is copied into memory first.
					using (Stream stream = part.GetStream())
					using (MemoryStream memory = new MemoryStream())
					{
						stream.CopyTo(memory);
						memory.Position = 0;
						data = new BlipData();
						data.ReadStream(memory, Path.GetExtension(part.Uri.OriginalString).ToLowerInvariant());
					}
				}
				effects.Clear();
				Effect effect;
				while ((effect = Effect.ReadEffect(c)) != null)
				{
					effects.Add(effect);
				}
				extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("blip"))
			{
				string id = null;
				System.Uri uri = data.WriteBlipData(context, c);
				if (uri != null)
				{
					// WriteBlipData relates this part to the new image part; the id is looked up by
					// the target.
					foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType(OfficeConstants.ImageRelationshipType))
					{
						if (PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri) == uri)
						{
							id = relationship.Id;
						}
					}
				}
				c.SetOptionalString(OfficeConstants.RelationshipNamespace + "embed", id);
				foreach (Effect effect in effects)
				{
					c.WriteElement(effect);
				}
				c.WriteOptionalElement(extLst);
			}
		}
	}
}
