using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Spreadsheet.Drawing
{
	/// <summary>
	/// The content of an anchor that shows a picture. It is written back as the picture it was
	/// read from.
	/// </summary>
	public class XamlElement : IAnchored
	{
		private readonly Picture _picture;

		private XamlElement(Picture picture)
		{
			_picture = picture;
		}

		public Picture Picture
		{
			get { return _picture; }
		}

		internal static XamlElement FromPicture(Picture picture)
		{
			return new XamlElement(picture);
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			((IOfficeXmlSerializable)_picture).ReadXml(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			((IOfficeXmlSerializable)_picture).WriteXml(context);
		}
	}
}
