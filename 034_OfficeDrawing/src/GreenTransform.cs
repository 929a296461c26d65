namespace Office.Drawing
{
	/// <summary>
	/// Percentage transform that adjusts the green channel.
	/// </summary>
	public class GreenTransform : PercentTransform
	{
		public GreenTransform()
		{
		}

		protected override string XmlName
		{
			get
			{
				return "green";
			}
		}
	}
}
