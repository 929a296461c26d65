using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Non-visual connector settings (cNvCxnSpPr): its locking and the shapes its two ends are
	/// joined to.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.2.4</para>
	public class NonVisualConnectorProperties : IOfficeXmlSerializable
	{
		public ConnectorLocking Locking { get; set; }

		public Connection StartConnection { get; set; }

		public Connection EndConnection { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext reader = context.ReadAndSwitch("cNvCxnSpPr", DrawingConstants.DrawingNamespace, false))
			{
				reader.PassAttributes();
				Locking = reader.ReadOptionalElement<ConnectorLocking>("cxnSpLocks");
				StartConnection = reader.ReadOptionalElementAs<Connection>("stCxn");
				EndConnection = reader.ReadOptionalElementAs<Connection>("endCxn");
				reader.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext writer = context.WriteAndSwitch("cNvCxnSpPr", DrawingConstants.DrawingNamespace))
			{
				writer.WriteOptionalElement(Locking);
				writer.WriteOptionalElementAs(StartConnection, "stCxn");
				writer.WriteOptionalElementAs(EndConnection, "endCxn");
			}
		}
	}
}
