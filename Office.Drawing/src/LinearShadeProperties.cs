/*
 * Linear gradient shade settings stored in a lin element. Angle is kept in degrees in memory,
 * while the file holds whole 60000ths of a degree.
 */
using System.Windows.Media;
using Office.Core.Serialization;
namespace Office.Drawing
{
    public class LinearShadeProperties : ShadeProperties
    {
        private double angle;
        private bool scaled;

        public double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public bool Scaled
        {
            get { return scaled; }
            set { scaled = value; }
        }


        internal override void ReadXmlCore(ReadContext context)
        {
            using (var r = context.Read("lin"))
            {
                // A missing ang reads as 0; an ang of 2700000 reads as an Angle of 45.0.
                Angle = r.GetOptionalInteger("ang", 0) / 60000.0;
                Scaled = r.GetOptionalBoolean("scaled", false);
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var w = context.Write("lin"))
            {
				// The int cast truncates, so fractions below 1/60000 of a degree are lost on
				// write. ang is passed with 0 as its default, while scaled goes through SetBoolean
				// with no default.
				w.SetOptionalInteger("ang", (int) (Angle * 60000), 0);
				w.SetBoolean("scaled", Scaled);
            }
        }
    }
}
