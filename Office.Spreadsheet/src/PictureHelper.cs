using System.IO;
using System.Windows.Media.Imaging;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Reads and writes the background picture of a sheet, kept in an image part that the
	/// picture element points at.
	/// </summary>
	internal static class PictureHelper
	{
		internal static BitmapSource ReadOptionalPicture(ReadContext context)
		{
			if (context.ReaderLocalName != "picture")
				return null;
			string id;
			using (ReadContext element = context.Read("picture"))
			{
				id = element.GetString(OfficeConstants.RelationshipNamespace + "id");
			}
			using (Stream stream = context.OpenRelatedStream(id))
			{
				return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
			}
		}

		/// <summary>
		/// The picture is stored as PNG; nothing is written for null.
		/// </summary>
		internal static void WriteOptionalPicture(WriteContext context, BitmapSource picture)
		{
			if (picture == null)
				return;
			using (WriteContext element = context.Write("picture"))
			{
				string id;
				using (Stream stream = element.CreateRelatedStream("/xl/media/image{0}.png", "image/png", OfficeConstants.ImageRelationshipType, out id))
				{
					PngBitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(picture));
					encoder.Save(stream);
				}
				element.SetString(OfficeConstants.RelationshipNamespace + "id", id);
			}
		}
	}
}
