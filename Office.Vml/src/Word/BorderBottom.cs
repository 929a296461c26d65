namespace Office.Vml.Word
{
	class BorderBottom : BorderBase
	{
		internal override string Name
		{
			get { return "borderbottom"; }
		}
	}
}
