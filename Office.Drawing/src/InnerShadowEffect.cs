/*
 * Stores an inner shadow's blur radius, distance, direction and color for an "innerShdw" element.
 * The three integers are read as optional attributes that default to 0, and then the color is read
 * from the element's content. Writing emits them in the same order with the same defaults.
 */
using Office.Core;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class InnerShadowEffect : Effect
    {
        int blurRad;
        int dir;
        int dist;

        public int Direction
        {
            get { return dir; }
            set { dir = value; }
        }

        public int Distance
        {
            get { return dist; }
            set { dist = value; }
        }

        public int BlurRadius
        {
            get { return blurRad; }
            set { blurRad = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var rc = context.Read("innerShdw"))
            {
                this.BlurRadius = rc.GetOptionalInteger("blurRad", defVal: 0);
                this.Distance = rc.GetOptionalInteger("dist", defVal: 0);
                this.Direction = rc.GetOptionalInteger("dir", defVal: 0);
                // Color is protected, so outside subclasses it is set only here. WriteXmlCore
                // writes it with WriteElement rather than the optional variant.
                this.Color = ColorBase.ReadColor(rc);
            }
        }

        protected ColorBase Color { get; set; }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var rc = context.Write("innerShdw"))
            {
                rc.SetOptionalInteger("blurRad", this.BlurRadius, defVal: 0);
                rc.SetOptionalInteger("dist", this.Distance, defVal: 0);
                rc.SetOptionalInteger("dir", this.Direction, defVal: 0);

                rc.WriteElement(this.Color);
            }
        }
    }
}
