/*
 * Maps a fixed preset color, stored as a PresetColorValue, to a WPF Color, and reads or writes it
 * as a prstClr element. The only state is Value, which is set by the public constructor or by
 * ReadXmlCore. ResolveRawColor switches on Value. ReadXmlCore and WriteXmlCore store Value in the
 * val attribute and pass the same element reader or writer on to the inherited transform helpers.
 * There is no lookup table, so each new enum member needs its own case here, or resolving it
 * throws.
 */
using System;
using System.Windows.Media;
using Office.Core.Serialization;
using D = Office.Drawing.Serialization.DrawingConstants;

namespace Office.Drawing {
    public class PresetColor : ColorBase {

        /// <summary>
        /// Leaves Value at default(PresetColorValue), which is zero, until ReadXmlCore assigns it.
        /// Because this constructor is internal, outside code must choose a preset through the
        /// public constructor.
        /// </summary>
        internal PresetColor ()
        {
        }
        
        /// <summary>
        /// Takes the preset as given with no range check. A value that names no member is accepted
        /// here and only fails later, when ResolveRawColor reaches its default case.
        /// </summary>
        public PresetColor (PresetColorValue value)
        {
            Value = value;
        }

        /// <summary>
        /// The private setter means only the constructors and ReadXmlCore change the preset, so
        /// outside code must build a new instance to pick another color.
        /// </summary>
        public PresetColorValue Value { get; private set; }

        /// <summary>
        /// The result depends only on Value, so the same preset yields the same Color under any
        /// scheme passed in. Each case returns at once, so nothing falls through and the order of
        /// cases does not affect the result.
        /// </summary>
        protected override Color ResolveRawColor (ColorScheme colorScheme)
        {
            switch (Value) {
            // Most cases return the WPF Colors property whose name matches the enum member, for
            // example AliceBlue to Colors.AliceBlue. All of those named colors are fully opaque
            // except Transparent.
            case PresetColorValue.AliceBlue:
                return Colors.AliceBlue;
            case PresetColorValue.AntiqueWhite:
                return Colors.AntiqueWhite;
            case PresetColorValue.Aqua:
                return Colors.Aqua;
            case PresetColorValue.Aquamarine:
                return Colors.Aquamarine;
            case PresetColorValue.Azure:
                return Colors.Azure;
            case PresetColorValue.Beige:
                return Colors.Beige;
            case PresetColorValue.Bisque:
                return Colors.Bisque;
            case PresetColorValue.Black:
                return Colors.Black;
            case PresetColorValue.BlanchedAlmond:
                return Colors.BlanchedAlmond;
            case PresetColorValue.Blue:
                return Colors.Blue;
            case PresetColorValue.BlueViolet:
                return Colors.BlueViolet;
            case PresetColorValue.Brown:
                return Colors.Brown;
            case PresetColorValue.BurlyWood:
                return Colors.BurlyWood;
            case PresetColorValue.CadetBlue:
                return Colors.CadetBlue;
            case PresetColorValue.Chartreuse:
                return Colors.Chartreuse;
            case PresetColorValue.Chocolate:
                return Colors.Chocolate;
            case PresetColorValue.Coral:
                return Colors.Coral;
            // This member is spelled CornFlowerBlue, which is no Colors property name, and the
            // case builds the color from explicit red, green and blue bytes. FromRgb sets alpha to
            // 255, so the result is opaque like the named colors.
            case PresetColorValue.CornFlowerBlue:
                return Color.FromRgb (100, 149, 237);
            // CornSilk follows the same pattern: explicit bytes through FromRgb give an opaque
            // color instead of a Colors property.
            case PresetColorValue.CornSilk:
                return Color.FromRgb (255, 248, 220);
            case PresetColorValue.Crimson:
                return Colors.Crimson;
            // In WPF, Colors.Cyan and Colors.Aqua hold the same ARGB value, so two presets resolve
            // to equal colors. Code that must tell them apart has to compare Value, not the
            // resolved Color.
            case PresetColorValue.Cyan:
                return Colors.Cyan;
            case PresetColorValue.DarkBlue:
                return Colors.DarkBlue;
            case PresetColorValue.DarkCyan:
                return Colors.DarkCyan;
            case PresetColorValue.DarkGoldenrod:
                return Colors.DarkGoldenrod;
            // In WPF's named set, DarkGray is lighter than Gray and DimGray is darker, so these
            // shades do not darken in the order their names suggest.
            case PresetColorValue.DarkGray:
                return Colors.DarkGray;
            case PresetColorValue.DarkGreen:
                return Colors.DarkGreen;
            case PresetColorValue.DarkKhaki:
                return Colors.DarkKhaki;
            case PresetColorValue.DarkMagenta:
                return Colors.DarkMagenta;
            case PresetColorValue.DarkOliveGreen:
                return Colors.DarkOliveGreen;
            case PresetColorValue.DarkOrange:
                return Colors.DarkOrange;
            case PresetColorValue.DarkOrchid:
                return Colors.DarkOrchid;
            case PresetColorValue.DarkRed:
                return Colors.DarkRed;
            case PresetColorValue.DarkSalmon:
                return Colors.DarkSalmon;
            case PresetColorValue.DarkSeaGreen:
                return Colors.DarkSeaGreen;
            case PresetColorValue.DarkSlateBlue:
                return Colors.DarkSlateBlue;
            case PresetColorValue.DarkSlateGray:
                return Colors.DarkSlateGray;
            case PresetColorValue.DarkTurquoise:
                return Colors.DarkTurquoise;
            case PresetColorValue.DarkViolet:
                return Colors.DarkViolet;
            case PresetColorValue.DeepPink:
                return Colors.DeepPink;
            case PresetColorValue.DeepSkyBlue:
                return Colors.DeepSkyBlue;
            case PresetColorValue.DimGray:
                return Colors.DimGray;
            case PresetColorValue.DodgerBlue:
                return Colors.DodgerBlue;
            case PresetColorValue.Firebrick:
                return Colors.Firebrick;
            case PresetColorValue.FloralWhite:
                return Colors.FloralWhite;
            case PresetColorValue.ForestGreen:
                return Colors.ForestGreen;
            case PresetColorValue.Fuchsia:
                return Colors.Fuchsia;
            case PresetColorValue.Gainsboro:
                return Colors.Gainsboro;
            case PresetColorValue.GhostWhite:
                return Colors.GhostWhite;
            case PresetColorValue.Gold:
                return Colors.Gold;
            case PresetColorValue.Goldenrod:
                return Colors.Goldenrod;
            case PresetColorValue.Gray:
                return Colors.Gray;
            // Colors.Green is a half-intensity green, while Lime returns the full-intensity green
            // channel, so the two presets give different colors.
            case PresetColorValue.Green:
                return Colors.Green;
            case PresetColorValue.GreenYellow:
                return Colors.GreenYellow;
            case PresetColorValue.Honeydew:
                return Colors.Honeydew;
            case PresetColorValue.HotPink:
                return Colors.HotPink;
            case PresetColorValue.IndianRed:
                return Colors.IndianRed;
            case PresetColorValue.Indigo:
                return Colors.Indigo;
            // The enum members ivory and khaki are lowercase while the Colors properties are
            // capitalized. The switch pairs them by enum member, so renaming the member means
            // renaming this case label too.
            case PresetColorValue.ivory:
                return Colors.Ivory;
            case PresetColorValue.khaki:
                return Colors.Khaki;
            case PresetColorValue.Lavender:
                return Colors.Lavender;
            case PresetColorValue.LavenderBlush:
                return Colors.LavenderBlush;
            case PresetColorValue.LawnGreen:
                return Colors.LawnGreen;
            case PresetColorValue.LemonChiffon:
                return Colors.LemonChiffon;
            case PresetColorValue.LightBlue:
                return Colors.LightBlue;
            case PresetColorValue.LightCoral:
                return Colors.LightCoral;
            case PresetColorValue.LightCyan:
                return Colors.LightCyan;
            case PresetColorValue.LightGoldenrodYellow:
                return Colors.LightGoldenrodYellow;
            case PresetColorValue.LightGray:
                return Colors.LightGray;
            case PresetColorValue.LightGreen:
                return Colors.LightGreen;
            case PresetColorValue.LightPink:
                return Colors.LightPink;
            case PresetColorValue.LightSalmon:
                return Colors.LightSalmon;
            case PresetColorValue.LightSeaGreen:
                return Colors.LightSeaGreen;
            case PresetColorValue.LightSkyBlue:
                return Colors.LightSkyBlue;
            case PresetColorValue.LightSlateGray:
                return Colors.LightSlateGray;
            case PresetColorValue.LightSteelBlue:
                return Colors.LightSteelBlue;
            case PresetColorValue.LightYellow:
                return Colors.LightYellow;
            case PresetColorValue.Lime:
                return Colors.Lime;
            case PresetColorValue.LimeGreen:
                return Colors.LimeGreen;
            case PresetColorValue.Linen:
                return Colors.Linen;
            // Magenta and Fuchsia resolve to the same ARGB value in WPF, just as Cyan and Aqua do.
            case PresetColorValue.Magenta:
                return Colors.Magenta;
            case PresetColorValue.Maroon:
                return Colors.Maroon;
            case PresetColorValue.MediumAquamarine:
                return Colors.MediumAquamarine;
            case PresetColorValue.MediumBlue:
                return Colors.MediumBlue;
            case PresetColorValue.MediumOrchid:
                return Colors.MediumOrchid;
            case PresetColorValue.MediumPurple:
                return Colors.MediumPurple;
            case PresetColorValue.MediumSeaGreen:
                return Colors.MediumSeaGreen;
            case PresetColorValue.MediumSlateBlue:
                return Colors.MediumSlateBlue;
            case PresetColorValue.MediumSpringGreen:
                return Colors.MediumSpringGreen;
            case PresetColorValue.MediumTurquoise:
                return Colors.MediumTurquoise;
            case PresetColorValue.MediumVioletRed:
                return Colors.MediumVioletRed;
            // MidnightBlue also uses explicit bytes through FromRgb rather than a Colors property,
            // so its result is opaque and fixed by the three numbers below.
            case PresetColorValue.MidnightBlue:
                // 00191970
                return Color.FromRgb (25, 25, 112);
            case PresetColorValue.MintCream:
                return Colors.MintCream;
            case PresetColorValue.MistyRose:
                return Colors.MistyRose;
            case PresetColorValue.Moccasin:
                return Colors.Moccasin;
            case PresetColorValue.NavajoWhite:
                return Colors.NavajoWhite;
            case PresetColorValue.Navy:
                return Colors.Navy;
            case PresetColorValue.OldLace:
                return Colors.OldLace;
            case PresetColorValue.Olive:
                return Colors.Olive;
            case PresetColorValue.OliveDrab:
                return Colors.OliveDrab;
            case PresetColorValue.Orange:
                return Colors.Orange;
            case PresetColorValue.OrangeRed:
                return Colors.OrangeRed;
            case PresetColorValue.Orchid:
                return Colors.Orchid;
            case PresetColorValue.PaleGoldenrod:
                return Colors.PaleGoldenrod;
            case PresetColorValue.PaleGreen:
                return Colors.PaleGreen;
            case PresetColorValue.PaleTurquoise:
                return Colors.PaleTurquoise;
            case PresetColorValue.PaleVioletRed:
                return Colors.PaleVioletRed;
            case PresetColorValue.PapayaWhip:
                return Colors.PapayaWhip;
            case PresetColorValue.PeachPuff:
                return Colors.PeachPuff;
            case PresetColorValue.Peru:
                return Colors.Peru;
            case PresetColorValue.Pink:
                return Colors.Pink;
            case PresetColorValue.Plum:
                return Colors.Plum;
            case PresetColorValue.PowderBlue:
                return Colors.PowderBlue;
            case PresetColorValue.Purple:
                return Colors.Purple;
            case PresetColorValue.Red:
                return Colors.Red;
            case PresetColorValue.RosyBrown:
                return Colors.RosyBrown;
            case PresetColorValue.RoyalBlue:
                return Colors.RoyalBlue;
            case PresetColorValue.SaddleBrown:
                return Colors.SaddleBrown;
            case PresetColorValue.Salmon:
                return Colors.Salmon;
            case PresetColorValue.SandyBrown:
                return Colors.SandyBrown;
            case PresetColorValue.SeaGreen:
                return Colors.SeaGreen;
            case PresetColorValue.SeaShell:
                return Colors.SeaShell;
            case PresetColorValue.Sienna:
                return Colors.Sienna;
            case PresetColorValue.Silver:
                return Colors.Silver;
            case PresetColorValue.SkyBlue:
                return Colors.SkyBlue;
            case PresetColorValue.SlateBlue:
                return Colors.SlateBlue;
            case PresetColorValue.SlateGray:
                return Colors.SlateGray;
            case PresetColorValue.Snow:
                return Colors.Snow;
            case PresetColorValue.SpringGreen:
                return Colors.SpringGreen;
            case PresetColorValue.SteelBlue:
                return Colors.SteelBlue;
            case PresetColorValue.Tan:
                return Colors.Tan;
            case PresetColorValue.Teal:
                return Colors.Teal;
            case PresetColorValue.Thistle:
                return Colors.Thistle;
            case PresetColorValue.Tomato:
                return Colors.Tomato;
            // Transparent is the only case whose result has zero alpha. Its RGB channels are
            // white, so a check on RGB alone would take it for white.
            case PresetColorValue.Transparent:
                return Colors.Transparent;
            case PresetColorValue.Turquoise:
                return Colors.Turquoise;
            case PresetColorValue.Violet:
                return Colors.Violet;
            case PresetColorValue.Wheat:
                return Colors.Wheat;
            case PresetColorValue.White:
                return Colors.White;
            case PresetColorValue.WhiteSmoke:
                return Colors.WhiteSmoke;
            case PresetColorValue.Yellow:
                return Colors.Yellow;
            case PresetColorValue.YellowGreen:
                return Colors.YellowGreen;
            // Any value not matched above, such as an integer cast to PresetColorValue that names
            // no member, throws NotSupportedException here instead of returning a color.
            default:
                throw new NotSupportedException ();
            }
        }

        /// <summary>
        /// Fills this instance from a prstClr element: the val attribute chooses the preset, and
        /// the rest goes to ReadTransforms. No default is given for val, unlike the optional
        /// attribute reads in ReflectionEffect. The using block disposes the element reader even if
        /// reading throws.
        /// </summary>
        internal override void ReadXmlCore (ReadContext context)
        {
            using (var r = context.Read ("prstClr")) {
                Value = r.GetEnum<PresetColorValue> ("val");
                // Transforms are read after val and through the element reader r rather than the
                // outer context. WriteXmlCore keeps the same order.
                ReadTransforms (r);
            }
        }
        
        /// <summary>
        /// Mirrors ReadXmlCore's element name, attribute and order. Keep the two in step so that a
        /// written preset reads back as the same Value.
        /// </summary>
        internal override void WriteXmlCore (WriteContext context)
        {
            using (var r = context.Write ("prstClr")) {
                r.SetEnum<PresetColorValue> ("val", Value);
                WriteTransforms (r);
            }
        }
    }
}
