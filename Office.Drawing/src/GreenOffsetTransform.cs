/*
 * Declares the green offset transform, a percent transform whose XML element name is "greenOff".
 */
using System;
using System.Windows.Media;

namespace Office.Drawing
{
    public class GreenOffsetTransform : PercentTransform
    {
        protected override string XmlName
        {
            get { return "greenOff"; }
        }

        public override Color Apply(Color c)
        {
            throw new NotImplementedException();
        }
    }
}
