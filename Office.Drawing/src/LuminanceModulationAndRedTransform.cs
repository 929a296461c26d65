/*
 * Declares two percent-based color transforms, lumMod and red, that override their base only in
 * the XML element name each reports and in how Apply treats a color.
 */
using System;
using System.Windows.Media;

namespace Office.Drawing
{
	internal class LuminanceModulationTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "lumMod"; }
		}
		
		public override System.Windows.Media.Color Apply (Color c)
		{
			// not supported!
			return c;
		}
	}
	
	public class RedTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "red"; }
		}
		
		public override Color Apply (Color c)
		{
			throw new NotImplementedException ();
		}
	}
}
