namespace Office.Vml.Word
{
	class BorderRight : BorderBase
	{
		internal override string Name
		{
			get { return "borderright"; }
		}
	}
}
