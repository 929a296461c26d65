using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A VML drawing part, such as the one holding the shapes of cell comments: its root xml
	/// element and the VML items in it, in document order.
	/// </summary>
	public class VmlDrawing : IOfficeXmlSerializable
	{
		private readonly List<IOfficeXmlSerializable> _items = new List<IOfficeXmlSerializable>();

		public List<IOfficeXmlSerializable> Items
		{
			get { return _items; }
		}

		/// <summary>
		/// Items outside the VML and Office namespaces are skipped.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			VmlInstanceProvider provider = new VmlInstanceProvider();
			using (ReadContext root = context.Read("xml"))
			{
				while (root.ReaderLocalName != null)
				{
					IOfficeXmlSerializable item = provider.ReadInstance(root);
					if (item != null)
						_items.Add(item);
					else
						root.WarnIf(root.ReaderLocalName);
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext root = context.Write("xml"))
			{
				root.DeclareNamespace(VmlConstants.VmlNamespace);
				root.DeclareNamespace("o", VmlConstants.OfficeNamespaceUri);
				root.DeclareNamespace(VmlConstants.ExcelNamespace);
				foreach (IOfficeXmlSerializable item in _items)
					root.WriteElement(item);
			}
		}
	}
}
