/*
 * Derives from PercentTransform and supplies blueOff as the element name through the XmlName
 * override.
 */
using System;
using System.Windows.Media;

namespace Office.Drawing
{
	public class BlueOffsetTransform : PercentTransform
	{
		#region Properties
		protected override string XmlName
		{
			get { return "blueOff"; }
		}
		#endregion

		#region Methods
		public override Color Apply(Color c)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
