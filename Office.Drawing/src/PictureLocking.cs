/*
 * Reads and writes picture locking flags as a picLocks element: the noCrop flag, which defaults to
 * false on both sides, plus the shared lock attributes handled by the Locking base. An ext child
 * is passed to WarnIf rather than read or written.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class PictureLocking : Locking, IOfficeXmlSerializable
	{
		private bool noCrop;
		public bool NoCrop {
			get { return noCrop; }
			set { noCrop = value; }
		}

		#region IOfficeXmlSerializable メンバ
		void IOfficeXmlSerializable.ReadXml (ReadContext context)
		{
			using (var cc = context.Read ("picLocks")) {
				NoCrop = cc.GetOptionalBoolean ("noCrop", false);
				ReadAttributes (cc);
				cc.WarnIf (new string[] { "ext" });
			}
		}

		void IOfficeXmlSerializable.WriteXml (WriteContext context)
		{
			using (var cc = context.Write ("picLocks")) {
				cc.SetOptionalBoolean ("noCrop", NoCrop, false);
				WriteAttributes (cc);
				cc.WarnIf (new string[] { "ext" });
			}
		}
		#endregion
	}
}
