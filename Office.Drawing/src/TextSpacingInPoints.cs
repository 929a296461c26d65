using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Spacing in hundredths of a point (spcPts).
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.2.12</para>
	public class TextSpacingInPoints : TextSpacing
	{
		int val;

		public int Value
		{
			get { return val; }
			set { val = value; }
		}

		/// <summary>
		/// Expects the reader to be positioned on the spcPts element itself, not on its wrapper.
		/// </summary>
		internal override void ReadXmlCore(ReadContext context)
		{
			using (var cc = context.Read("spcPts"))
			{
				Value = cc.GetInteger("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var cc = context.Write("spcPts"))
			{
				cc.SetInteger("val", Value);
			}
		}
	}
}
