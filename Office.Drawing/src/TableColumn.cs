/*
 * Serializes one gridCol table column: its width attribute w is converted from EMUs to a double on
 * read and back to EMUs on write, and an optional extension list is kept and written back as read.
 */
namespace Office.Drawing
{
	using Office.Core.Serialization;
	using Office.Drawing.Internals;

	internal class TableColumn : IOfficeXmlSerializable
	{
		private OfficeArtExtensionList extLst;
		private double w;

		public void ReadXml(ReadContext context)
		{
			using (var c = context.Read(xmlName))
			{
				this.w = EmuConverter.FromEmu((long)c.GetInteger("w"));
				this.extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using(var c=context.Write(xmlName))
			{
				c.SetInteger64("w", EmuConverter.ToEmu(this.w));
				c.WriteOptionalElement(this.extLst);
			}
		}

		internal const string xmlName = "gridCol";
	}
}
