/*
 * Serializes a v:image shape. The image-specific attributes are read or written first, on the same
 * element, and then the content shared with other shapes is handled through ReadXmlContent and
 * WriteXmlContent. Both directions use this order.
 */
using Office.Core.Serialization;
using Office.Drawing;
using Office.Vml.Serialization;

namespace Office.Vml
{
	class Image : ShapeBase
	{
		internal const string xmlName = "image";

		private readonly ImageAttributes _imageAttributes = new ImageAttributes();

		public override void ReadXml(ReadContext context)
		{
			using( ReadContext rc = context.Read(VmlConstants.VmlNamespace + "image") )
			{
				_imageAttributes.ReadXml(rc);
				this.ReadXmlContent(rc);
			}
		}

		public override void WriteXml(WriteContext context)
		{
			using( WriteContext rc = context.Write(VmlConstants.VmlNamespace + "image") )
			{
				_imageAttributes.WriteXml(rc);
				this.WriteXmlContent(rc);
			}
		}
	}
}
