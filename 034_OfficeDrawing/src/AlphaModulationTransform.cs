namespace Office.Drawing
{
	using Office.Core.Serialization;

	/// <summary>
	/// Percentage transform that modulates alpha.
	/// </summary>
	class AlphaModulationTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "alphaMod"; }
		}
	}
}
