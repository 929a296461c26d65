/*
 * Adds an optional extension list to the Locking flags and serializes both as a cxnSpLocks element
 * in the drawing namespace. The base-class attributes come first, then the optional extLst child.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class ConnectorLocking : Locking, IOfficeXmlSerializable
	{
		OfficeArtExtensionList extLst;

		public OfficeArtExtensionList Extension
		{
			get { return extLst; }
			set { extLst = value; }
		}

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read(DrawingConstants.DrawingNamespace + "cxnSpLocks"))
			{
				// The attributes are handled before the child element, so the base helper has to
				// run first.
				ReadAttributes(r);
				Extension = r.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write(DrawingConstants.DrawingNamespace + "cxnSpLocks"))
			{
				WriteAttributes(w);
				// The cast makes the argument typed as IOfficeXmlSerializable when it is passed to
				// WriteOptionalElement.
				w.WriteOptionalElement((IOfficeXmlSerializable)Extension);
			}
		}

		#endregion
	}
}
