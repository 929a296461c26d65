/*
 * Moves an image between a package part and memory. Load follows a relationship id from the part
 * being read and keeps the raw bytes, extension and content type. For formats other than .emf and
 * .wmf it also tries to decode a bitmap into Source. Write re-encodes Source when there is one,
 * using the original decoder's container format or JPEG as a fallback, and otherwise writes the
 * raw bytes; any failure while encoding also falls back to the raw bytes. Both write paths create
 * a new part and image relationship and store the new relationship id on the current element.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Office.Core;

using PackagePart = System.IO.Packaging.PackagePart;
using PackageRelationship = System.IO.Packaging.PackageRelationship;
using PackUriHelper = System.IO.Packaging.PackUriHelper;
using Path = System.IO.Path;
using Uri = System.Uri;

namespace Office.Vml
{
	class VmlImage
	{
		const string ImageRelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

		string _extension;
		readonly string _contentType;
		byte[] _rawData;
		
		public VmlImage(byte[] data, string extension, string contentType)
		{
			_rawData = data;
			_extension = extension;
			_contentType = contentType;
		}

		public VmlImage(BitmapSource source)
		{
			Source = source;
		}

		public BitmapSource Source { get; set; }
		
		public static VmlImage Load(Core.Serialization.ReadContext c, string Rid)
		{
			string relationshipId = Rid;
			var relationship = c.Part.GetRelationship(relationshipId);
			// The relationship target is resolved against the URI of the part being read, giving
			// the absolute URI of the image part.
			var partUri = PackUriHelper.ResolvePartUri(c.Part.Uri, relationship.TargetUri);
			var part = c.Part.Package.GetPart(partUri);

			// The extension includes its dot; for example, /word/media/image1.png gives .png. The
			// case labels below match exactly, so .EMF in upper case takes the decoding path.
			var ext = System.IO.Path.GetExtension(partUri.ToString());

			var stream = part.GetStream();

			switch( ext )
			{
				case ".emf":
				case ".wmf":
					// Metafiles are kept only as bytes, and no bitmap decode is attempted for
					// them.
					stream.Position = 0;
					byte[] data = new byte[stream.Length];
					StreamUtilities.ReadFully(stream, data);
					return new VmlImage(data, ext, part.ContentType);
				default:
					break;
			}

			stream.Position = 0;
            byte[] buf = new byte[stream.Length];
            StreamUtilities.ReadFully(stream, buf);
            // The stream is rewound after the copy because the decoder reads from the same stream.
            stream.Position = 0;
			var img = new VmlImage(buf, ext, part.ContentType);
			// If decoding throws, Source stays null but the image still holds its raw bytes, so
			// Write copies those bytes unchanged.
			try
			{
				// With OnLoad, all pixel data is decoded at this point, so the frame does not need
				// the stream afterwards.
				var list = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
				img.Source = list.Frames[0];
			}
			catch( Exception )
			{
			}
			return img;
		}
		
		public void Write(Core.Serialization.WriteContext c, string namePrefix)
		{
			// This overload writes the relationship id to the id attribute in the relationships
			// namespace.
			Write(c, namePrefix, "id");
		}
		public void Write(Core.Serialization.WriteContext c, string namePrefix, string id)
		{
			var bg = c;
			if (this.Source == null)
			{
				WriteRaw(c, namePrefix, bg, id);
				return;
			}
			try
			{
				BitmapEncoder e = null;
				var original = Source as BitmapFrame;
				if (original != null && original.Decoder != null)
				{
					// Re-encoding uses the container format of the decoder the frame came from, so
					// an image read as PNG is written as PNG.
					e = BitmapEncoder.Create(original.Decoder.CodecInfo.ContainerFormat);
				}
                var frame = BitmapFrame.Create(Source);
				if (e == null)
				{
					// Sources that are not decoded frames are written as JPEG.
					e = new JpegBitmapEncoder();
				}

				// The first listed extension and MIME type name the part; for example, an
				// extension list ".a,.b" gives the pattern namePrefix + "{0}.a".
				var fileNamePattern = namePrefix + "{0}" + e.CodecInfo.FileExtensions.Split(',')[0];
				var contentType = e.CodecInfo.MimeTypes.Split(',')[0];
				PackagePart part;
				var p = this.GetPart(c, namePrefix, out part, fileNamePattern, contentType);
				
				e.Frames.Add(frame);
				var stream = part.GetStream();
				try
				{
					e.Save(stream);
				}
				finally
				{
					if( stream != null )
						stream.Dispose();
				}
				
				bg.SetString(Core.Serialization.OfficeConstants.RelationshipNamespace + id, p.Id);
			}
			catch
			{
				WriteRaw(c, namePrefix, bg, id);
			}
		}

		
		void WriteRaw(Core.Serialization.WriteContext c, string namePrefix, Core.Serialization.WriteContext backgroundE, string id)
        {
			PackagePart backgroundPart;
			// The raw part name is data{0} followed by the stored extension, whose leading dot
			// comes from Path.GetExtension.
			var fileName = "data{0}" + _extension;
			PackageRelationship p = GetPart(c, namePrefix, out backgroundPart, fileName, _contentType);
			using( Stream backgroundStream = backgroundPart.GetStream() )
			{
				backgroundStream.Write(_rawData, 0, _rawData.Length);
			}
			backgroundE.SetString(Core.Serialization.OfficeConstants.RelationshipNamespace + id, p.Id);
		}

		private PackageRelationship GetPart(Core.Serialization.WriteContext c, string namePrefix, out PackagePart backgroundPart, string fullName, string typeName)
		{
			// The relationship is created first, and the part URI is then resolved from its source
			// and target, so the part and the relationship point to the same place. The caller
			// fills the returned part's stream and records the relationship Id.
			var backgroundUri = c.GetAvailableUri(fullName);
			PackageRelationship backgroundRelationship = c.Part.CreateRelationship(backgroundUri, System.IO.Packaging.TargetMode.Internal, ImageRelationshipNamespace);
			var backgroundPartUri = PackUriHelper.ResolvePartUri(backgroundRelationship.SourceUri, backgroundRelationship.TargetUri);
			backgroundPart = c.Part.Package.CreatePart(backgroundPartUri, typeName);
			return backgroundRelationship;
        }
	}
}
