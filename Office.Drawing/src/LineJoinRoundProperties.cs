namespace Office.Drawing
{
	using Office.Core.Serialization;

	/// <summary>
	/// Round line joins; the element carries no attributes.
	/// </summary>
	internal class LineJoinRoundProperties : LineJoinProperties
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("round"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("round"))
			{
			}
		}
	}
}
