/*
 * Declares the blue modulation color transform, a percent transform whose XML element name is
 * "blueMod".
 */
using System;
using System.Windows.Media;

namespace Office.Drawing
{
    public class BlueModulationTransform : PercentTransform
    {
        protected override string XmlName
        {
            get { return "blueMod"; }
        }
        public override Color Apply(Color c)
        {
            throw new NotImplementedException();
        }
    }
}
