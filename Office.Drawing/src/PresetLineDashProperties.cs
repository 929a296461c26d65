/*
 * Holds one preset dash value, serialized as the val attribute of a prstDash element.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class PresetLineDashProperties : LineDashProperties
	{
		#region ctros
		public PresetLineDashProperties()
			: base()
		{
		}

		public PresetLineDashProperties(PresetLineDashValue value)
			: this()
		{
			Value = value;
		}
		#endregion

		PresetLineDashValue val;

		public PresetLineDashValue Value
		{
			get { return val; }
			set { val = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
            using (ReadContext r = context.Read("prstDash"))
			{
				// A missing val attribute reads as Solid.
				Value = r.GetOptionalEnum<PresetLineDashValue>("val", PresetLineDashValue.Solid);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("prstDash"))
			{
				// val is always written, even when it is Solid, so input that omitted it gains an
				// explicit val on output.
				w.SetEnum<PresetLineDashValue>("val", Value);
			}
		}
	}
}
