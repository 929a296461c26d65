/*
 * Declares the green modulation transform, a percent transform whose XML element name is
 * "greenMod".
 */
using System;
using System.Windows.Media;

namespace Office.Drawing
{
    public class GreenModulationTransform : PercentTransform
    {
        protected override string XmlName
        {
            get { return "greenMod"; }
        }
        public override Color Apply(Color c)
        {
            throw new NotImplementedException();
        }
    }
}
