/*
 * Text spacing is stored as a wrapper element holding either a spcPct or a spcPts child.
 * ReadSpacing checks that the reader is on the named wrapper, enters it, and picks the concrete
 * type from the child's name. Writing goes through WriteXmlAs, which opens the wrapper and lets
 * the subclass write its own child.
 */
using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
	public abstract class TextSpacing : IOfficeXmlSerializableAs
	{
		#region IOfficeXmlSerializableAs メンバ

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (var cc = context.Read (name)) {
				ReadXmlCore (cc);
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (var cc = context.Write (name)) {
				WriteXmlCore (cc);
			}
		}
		#endregion
		
		internal abstract void ReadXmlCore(ReadContext context);
		internal abstract void WriteXmlCore(WriteContext context);

		internal static TextSpacing ReadSpacing(string name, ReadContext context)
		{
			// When the reader is not on the expected wrapper, this returns null before reading
			// anything, so callers can treat the spacing as absent.
			if (context.ReaderLocalName != name)
				return null;

			using (var cc = context.Read(name)) {
				switch(cc.ReaderLocalName)
				{
					case "spcPct":
						var pct = new TextSpacingInPercent ();
						pct.ReadXmlCore (cc);
						return pct;
					case "spcPts":
						var s = new TextSpacingInPoints ();
						s.ReadXmlCore (cc);
						return s;
				}
				throw new NotSupportedException ();
			}
		}
	}

	
	public class TextSpacingInPercent : TextSpacing
	{
		int val;

		public int Value
		{
			get { return val; }
			set { val = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var cc = context.Read ("spcPct")) {
				// The val attribute is stored as read, as a plain integer with no scaling.
				Value = cc.GetInteger ("val");
			}
		}

		internal override void WriteXmlCore (WriteContext context)
		{
			using (var cc = context.Write("spcPct")) {
				cc.SetInteger ("val", Value);
			}
		}
	}
}
