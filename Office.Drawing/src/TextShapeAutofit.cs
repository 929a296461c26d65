using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The shape grows to fit its text (spAutoFit); the element carries no data.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.1.4</para>
	internal class TextShapeAutofit : TextAutofit
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("spAutoFit")) { }
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("spAutoFit")) { }
		}
	}
}
