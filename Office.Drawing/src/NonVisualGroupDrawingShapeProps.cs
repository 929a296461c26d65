/*
 * Serializes the non-visual group shape properties element cNvGrpSpPr in the drawing namespace,
 * whose one stored child is an optional grpSpLocks GroupLocking.
 */
namespace Office.Drawing
{
	using Office.Core.Serialization;
	using Office.Drawing.Serialization;

	public class NonVisualGroupDrawingShapeProps : IOfficeXmlSerializable
	{
		#region Properties

		public GroupLocking GroupLocking
		{
			get { return this.grpSpLocks; }
			set { this.grpSpLocks = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.ReadAndSwitch("cNvGrpSpPr", "http://schemas.openxmlformats.org/drawingml/2006/main", false))
			{
				// Attributes are handed to PassAttributes and not kept in this object, so WriteXml
				// sets none.
				c.PassAttributes();
				this.GroupLocking = c.ReadOptionalElement<GroupLocking>("grpSpLocks");
				// An ext child is only handed to WarnIf and never stored.
				c.WarnIf("ext");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using(var c = context.WriteAndSwitch("cNvGrpSpPr", DrawingConstants.DrawingNamespace))
			{
				c.WriteOptionalElement(this.GroupLocking);
				c.WarnIf("ext");
			}
		}

		#endregion

		GroupLocking grpSpLocks;
	}
}
