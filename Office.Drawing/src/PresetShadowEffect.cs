/*
 * Reads and writes a preset shadow element with its required preset, its distance and direction
 * defaulting to 0, and a colour child element. It renders the shadow as a WPF
 * DropShadowBitmapEffect. The colour is resolved against the colour scheme passed in, so one
 * effect can show in different colours under different schemes.
 */
namespace Office.Drawing
{
    using Office.Core.Serialization;

    public class PresetShadowEffect : ImageEffect
    {
        private ColorBase color;

        private double dist, dir;

        private PresetShadowValue val;

        public ColorBase Color {
            get { return this.color; }
            set { this.color = value; }
        }
        public PresetShadowValue Value {
            get { return this.val; }
            set { this.val = value; }
        }
        public double Distance {
            get { return this.dist; }
            set { this.dist = value; }
        }
        public double Direction {
            get { return this.dir; }
            set { this.dir = value; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            // Attributes are read before the colour child, and WriteXmlCore emits them in the same
            // order.
            using (var c = context.Read("prstShdw")) {
                this.Value = c.GetEnum<PresetShadowValue>("prst");
                this.Distance = SerializationHelper.GetOptionalPositiveCoordinate(c, "dist", 0);
                this.Direction = SerializationHelper.GetOptionalPositiveFixedAngle(c, "dir", 0);
                this.Color = ColorBase.ReadColor(c);
            }
        }
        /// <summary>
        /// The preset's own shape is not drawn: the shadow falls in the colour, direction and
        /// distance given, like a plain outer shadow.
        /// </summary>
        public override System.Windows.Media.Effects.BitmapEffect BitmapEffect(ColorScheme colorScheme)
        {
            // Noise and Softness are set to 0. Distance and Direction are passed through without
            // scaling.
            return new System.Windows.Media.Effects.DropShadowBitmapEffect() {
                Color = Color.ResolveColor(colorScheme),
                Direction = Direction,
                Noise = 0,
                Softness = 0,
                ShadowDepth = Distance
            };
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var c = context.Write("prstShdw")) {
                c.SetEnum<PresetShadowValue>("prst", Value);
                SerializationHelper.SetOptionalPositiveCoordinate(c, "dist", Distance, 0);
                SerializationHelper.SetOptionalPositiveFixedAngle(c, "dir", Direction, 0);
                c.WriteElement(this.Color);
            }
        }

    }

    internal class MyEffect
    {
    }

}
