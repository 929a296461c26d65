/*
 * Holds a drawing's image as a decoded bitmap, as the raw bytes and extension it was read from, or
 * as both. It writes the image into the package as a new media part, linked from the parent part
 * by an image relationship. ReadStream captures the raw bytes on every call. It decodes a bitmap
 * only for files other than .wmf and .emf, and only if decoding succeeds. WriteBlipData prefers
 * re-encoding the bitmap and falls back to copying the raw bytes.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Media.Imaging;
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal sealed class BlipData
	{
		public BlipData(BitmapSource source)
		{
			this._source = source;
		}

		public BlipData()
		{
		}

		BitmapSource _source;
		public byte[] _rawData;
		public string _extension;

		public BitmapSource Source
		{
			get { return _source; }
			set { _source = value; }
		}

		public void ReadStream(Stream stream, string extension)
		{
			try
			{
				if (extension != ".wmf" && extension != ".emf")
				{
					BitmapDecoder decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
					// Only the first frame is kept. A decode failure is swallowed so that the
					// finally block still captures the raw bytes.
					this._source = decoder.Frames[0];
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Rewinds so the raw copy starts at byte zero even after the decoder has read from
				// the stream.
				stream.Position = 0;
				this._extension = extension;
				this._rawData = new byte[stream.Length];
				StreamUtilities.ReadFully(stream, this._rawData);
			}
		}

		public Uri WriteBlipData(WriteContext parentContext, WriteContext currentContext)
		{
			if (this.Source != null)
			{
				return this.writeStream(parentContext, currentContext);
			}
			if (this._rawData != null)
			{
				// The extension also sets the content type, so ".png" gives "image/png".
				Uri partUriTarget = parentContext.GetAvailableUri("../media/image{0}" + this._extension);
				PackagePart iM = currentContext.Part.Package.CreatePart(partUriTarget, "image/" + this._extension.TrimStart('.'));
				parentContext.Part.CreateRelationship(partUriTarget, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
				using (Stream st = iM.GetStream())
				{
					st.Write(this._rawData, 0, this._rawData.Length);
				}
				return partUriTarget;
			}
			// Null when the object holds neither a bitmap nor raw bytes.
			return null;
		}

		private Uri writeStream(WriteContext context, WriteContext c)
		{
			BitmapEncoder encoder = null;
			// A decoded frame is re-encoded in its decoder's container format. Any other source,
			// or a frame without a decoder, is encoded as PNG.
			if (this.Source is BitmapFrame)
			{
				BitmapFrame frame = (BitmapFrame)Source;
				if (frame.Decoder != null)
				{
					encoder = BitmapEncoder.Create(frame.Decoder.CodecInfo.ContainerFormat);
				}
			}
			else
			{
				encoder = new PngBitmapEncoder();
			}
			if (encoder == null)
			{
				encoder = new PngBitmapEncoder();
			}

			Uri uri = context.GetAvailableUri("../media/image{0}" + encoder.CodecInfo.FileExtensions.Split(new char[] { ',' })[0]);
			PackagePart iM = context.Part.Package.CreatePart(uri, encoder.CodecInfo.MimeTypes.Split(new char[] { ',' })[0]);
			context.Part.CreateRelationship(uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
			try
			{
				BitmapFrame frame = BitmapFrame.Create(this.Source);
				encoder.Frames.Add(frame);
				Stream st = iM.GetStream();
				using (st)
					encoder.Save(st);
			}
			catch
			{
				// If encoding fails, the raw bytes go into the part that was already created.
				Stream st = iM.GetStream();
				using (st)
					st.Write(this._rawData, 0, this._rawData.Length);
			}
			return uri;
		}
	}
}
