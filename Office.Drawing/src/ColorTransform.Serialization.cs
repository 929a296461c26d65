/*
 * Builds a concrete color transform from the XML element the reader is currently positioned on.
 * The switch only inspects the current local name to pick the matching subclass. The new object
 * then gets the same read context and reads the element itself through its own ReadXmlCore, as
 * ComplementTransform does with Read("comp"). The case labels must therefore agree with the names
 * each subclass reads and writes, and a new transform type needs a new case here. Any name not
 * listed ends in NotSupportedException.
 */
using System;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Represents a color transformation
    /// </summary>
    public abstract partial class ColorTransform : IOfficeXmlSerializable
    {
        #region IOfficeSerializable Members

        /// <summary>
        /// Every recognized name yields a new instance and nothing is skipped or returned as null,
        /// so callers should only call this while positioned on a transform element.
        /// </summary>
        internal static ColorTransform ReadOptionalColorTransform(ReadContext c)
        {
            // The switch covers tint, shade, complement, inverse, grayscale, alpha, the set, offset
            // and modulation forms of hue, saturation, luminance, red, green and blue, and gamma
            // and inverse gamma.
            string type = c.ReaderLocalName;
            // A null local name matches no case label in a C# string switch, so it also reaches
            // the default branch and throws.
            switch (type)
            {
                // Tint, shade, complement, inverse and grayscale each map to a single type with no
                // offset or modulation variant.
                case "tint":
                    {
                        TintTransform ct = new TintTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "shade":
                    {
                        ShadeTransform ct = new ShadeTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "comp":
                    {
                        ComplementTransform ct = new ComplementTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "inv":
                    {
                        InverseTransform ct = new InverseTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "gray":
                    {
                        GrayscaleTransform ct = new GrayscaleTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // From here each channel appears in up to three forms: the plain name, the name
                // with "Off" mapped to the offset type, and the name with "Mod" mapped to the
                // modulation type; for example "alphaOff" becomes AlphaOffsetTransform.
                case "alpha":
                    {
                        AlphaTransform ct = new AlphaTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "alphaOff":
                    {
                        AlphaOffsetTransform ct = new AlphaOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "alphaMod":
                    {
                        AlphaModulationTransform ct = new AlphaModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // Hue, saturation and luminance follow the same three-form pattern; for example
                // "satMod" yields SaturationModulationTransform.
                case "hue":
                    {
                        HueTransform ct = new HueTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "hueOff":
                    {
                        HueOffsetTransform ct = new HueOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "hueMod":
                    {
                        HueModulationTransform ct = new HueModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "sat":
                    {
                        SaturationTransform ct = new SaturationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "satOff":
                    {
                        SaturationOffsetTransform ct = new SaturationOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "satMod":
                    {
                        SaturationModulationTransform ct = new SaturationModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "lum":
                    {
                        LuminanceTransform ct = new LuminanceTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "lumOff":
                    {
                        LuminanceOffsetTransform ct = new LuminanceOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "lumMod":
                    {
                        LuminanceModulationTransform ct = new LuminanceModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // Red, green and blue follow the same pattern; for example "greenOff" yields
                // GreenOffsetTransform.
                case "red":
                    {
                        RedTransform ct = new RedTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "redOff":
                    {
                        RedOffsetTransform ct = new RedOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "redMod":
                    {
                        RedModulationTransform ct = new RedModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "green":
                    {
                        GreenTransform ct = new GreenTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "greenOff":
                    {
                        GreenOffsetTransform ct = new GreenOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "greenMod":
                    {
                        GreenModulationTransform ct = new GreenModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "blue":
                    {
                        BlueTransform ct = new BlueTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "blueOff":
                    {
                        BlueOffsetTransform ct = new BlueOffsetTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // This label matches the XmlName value that BlueModulationTransform declares.
                case "blueMod":
                    {
                        BlueModulationTransform ct = new BlueModulationTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // Gamma and inverse gamma have no offset or modulation forms.
                case "gamma":
                    {
                        GammaTransform ct = new GammaTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                case "invGamma":
                    {
                        InverseGammaTransform ct = new InverseGammaTransform();
                        ct.ReadXmlCore(c);
                        return ct;
                    }
                // Rejects any unlisted name without reading the element, so reading of the
                // enclosing element stops here; the exception carries no message naming the
                // element.
                default:
                    throw new NotSupportedException();
            }
        }

        #endregion
    }
}
