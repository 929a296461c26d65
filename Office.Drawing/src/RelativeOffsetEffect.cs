using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Moves the object by shares of its size, in thousandths of a percent and 0 by default.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.51</para>
	public class RelativeOffsetEffect : Effect
	{
		public int Tx { get; set; }

		public int Ty { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("relOff"))
			{
				Tx = r.GetOptionalInteger("tx", 0);
				Ty = r.GetOptionalInteger("ty", 0);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("relOff"))
			{
				w.SetOptionalInteger("tx", Tx, 0);
				w.SetOptionalInteger("ty", Ty, 0);
			}
		}
	}
}
