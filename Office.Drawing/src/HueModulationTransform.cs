using System;
using System.Windows.Media;

namespace Office.Drawing
{
	// This transform specifies a relative change to the hue value of the input color.
	class HueModulationTransform : PercentTransform
	{
		#region Properties
		protected override string XmlName
		{
			get { return "hueMod"; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Only the XML name is defined here; applying the hue change to a color throws.
		/// </summary>
		public override Color Apply(Color c)
		{
			throw new NotImplementedException();
		}
		#endregion
		#region operators

		#endregion operators
	}
}
