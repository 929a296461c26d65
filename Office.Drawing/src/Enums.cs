/*
 * Declares six independent enums for drawing settings: alignment, line dash, preset color, scheme
 * color, fill pattern and shadow preset. Each member carries an XmlEnum attribute, so
 * XmlSerializer reads and writes the short string in that attribute rather than the C# member
 * name. Members have no explicit numbers, so each takes its zero-based position in the
 * declaration. None of the enums refers to another, and they hold no shared state. During
 * deserialization, XmlSerializer rejects any string that is not in an enum's list by throwing
 * InvalidOperationException.
 */
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <summary>
    /// Directions.
    /// </summary>
    public enum RectAlignment
    {
        /// <summary>
        /// The numeric values follow declaration order, not screen position: Top is 0, TopLeft 1,
        /// TopRight 2, Left 3, Center 4, Right 5, BottomLeft 6, Bottom 7 and BottomRight 8.
        /// Inserting a member shifts every later number but leaves the XML strings unchanged.
        /// </summary>
        [XmlEnum("t")]
        Top,
        [XmlEnum("tl")]
        TopLeft,
        [XmlEnum("tr")]
        TopRight,
        [XmlEnum("l")]
        Left,
        /// <summary>
        /// The XML string "ctr" is not derived from the member name and must match exactly,
        /// including case. Writing "center" or "Ctr" in a file would fail to deserialize.
        /// </summary>
        [XmlEnum("ctr")]
        Center,
        [XmlEnum("r")]
        Right,
        [XmlEnum("bl")]
        BottomLeft,
        [XmlEnum("b")]
        Bottom,
        [XmlEnum("br")]
        BottomRight
    }

    /// <summary>
    /// Preset names for line dash patterns
    /// </summary>
    public enum PresetLineDashValue
    {
        /// <summary>
        /// Solid is first, so default(PresetLineDashValue) and any unset field of this type equal
        /// Solid and serialize as "solid". The numbers run from Solid = 0 to SystemDashDotDot = 10.
        /// </summary>
        [XmlEnum("solid")]
        Solid,
        [XmlEnum("dot")]
        Dot,
        [XmlEnum("dash")]
        Dash,
        [XmlEnum("lgDash")]
        LargeDash,
        [XmlEnum("dashDot")]
        DashDot,
        [XmlEnum("lgDashDot")]
        LargeDashDot,
        [XmlEnum("lgDashDotDot")]
        LargeDashDotDot,
        /// <summary>
        /// The four System members, numbered 7 to 10, map to strings with a "sys" prefix. The two
        /// DashDotDot members differ only by the "lg" or "sys" prefix in their strings.
        /// </summary>
        [XmlEnum("sysDash")]
        SystemDash,
        [XmlEnum("sysDot")]
        SystemDot,
        [XmlEnum("sysDashDot")]
        SystemDashDot,
        [XmlEnum("sysDashDotDot")]
        SystemDashDotDot
    }

    /// <summary>
    /// Preset colors.
    /// </summary>
    public enum PresetColorValue
    {
        /// <summary>
        /// AliceBlue is 0 and therefore the default of this type. The values count up in
        /// declaration order, so Black is 7 (AliceBlue, AntiqueWhite, Aqua, Aquamarine, Azure,
        /// Beige, Bisque, Black).
        /// </summary>
        [XmlEnum("aliceBlue")]
        AliceBlue,
        [XmlEnum("antiqueWhite")]
        AntiqueWhite,
        [XmlEnum("aqua")]
        Aqua,
        [XmlEnum("aquamarine")]
        Aquamarine,
        [XmlEnum("azure")]
        Azure,
        [XmlEnum("beige")]
        Beige,
        [XmlEnum("bisque")]
        Bisque,
        [XmlEnum("black")]
        Black,
        [XmlEnum("blanchedAlmond")]
        BlanchedAlmond,
        [XmlEnum("blue")]
        Blue,
        [XmlEnum("blueViolet")]
        BlueViolet,
        [XmlEnum("brown")]
        Brown,
        [XmlEnum("burlyWood")]
        BurlyWood,
        [XmlEnum("cadetBlue")]
        CadetBlue,
        [XmlEnum("chartreuse")]
        Chartreuse,
        [XmlEnum("chocolate")]
        Chocolate,
        [XmlEnum("coral")]
        Coral,
        /// <summary>
        /// The member is spelled CornFlowerBlue, but only the attribute string "cornflowerBlue"
        /// appears in XML. Renaming the member leaves serialized data unchanged but breaks any code
        /// that names it.
        /// </summary>
        [XmlEnum("cornflowerBlue")]
        CornFlowerBlue,
        [XmlEnum("cornsilk")]
        CornSilk,
        [XmlEnum("crimson")]
        Crimson,
        [XmlEnum("cyan")]
        Cyan,
        /// <summary>
        /// Members written with a "dk" prefix in XML are spelled out as Dark in C#. The same
        /// pattern holds further down for "lt" (Light) and "med" (Medium), so searching the XML for
        /// a member name such as DarkBlue will not find it.
        /// </summary>
        [XmlEnum("dkBlue")]
        DarkBlue,
        [XmlEnum("dkCyan")]
        DarkCyan,
        [XmlEnum("dkGoldenrod")]
        DarkGoldenrod,
        [XmlEnum("dkGray")]
        DarkGray,
        [XmlEnum("dkGreen")]
        DarkGreen,
        [XmlEnum("dkKhaki")]
        DarkKhaki,
        [XmlEnum("dkMagenta")]
        DarkMagenta,
        [XmlEnum("dkOliveGreen")]
        DarkOliveGreen,
        [XmlEnum("dkOrange")]
        DarkOrange,
        [XmlEnum("dkOrchid")]
        DarkOrchid,
        [XmlEnum("dkRed")]
        DarkRed,
        [XmlEnum("dkSalmon")]
        DarkSalmon,
        [XmlEnum("dkSeaGreen")]
        DarkSeaGreen,
        [XmlEnum("dkSlateBlue")]
        DarkSlateBlue,
        [XmlEnum("dkSlateGray")]
        DarkSlateGray,
        [XmlEnum("dkTurquoise")]
        DarkTurquoise,
        [XmlEnum("dkViolet")]
        DarkViolet,
        [XmlEnum("deepPink")]
        DeepPink,
        [XmlEnum("deepSkyBlue")]
        DeepSkyBlue,
        [XmlEnum("dimGray")]
        DimGray,
        [XmlEnum("dodgerBlue")]
        DodgerBlue,
        [XmlEnum("firebrick")]
        Firebrick,
        [XmlEnum("floralWhite")]
        FloralWhite,
        [XmlEnum("forestGreen")]
        ForestGreen,
        [XmlEnum("fuchsia")]
        Fuchsia,
        [XmlEnum("gainsboro")]
        Gainsboro,
        [XmlEnum("ghostWhite")]
        GhostWhite,
        [XmlEnum("gold")]
        Gold,
        [XmlEnum("goldenrod")]
        Goldenrod,
        [XmlEnum("gray")]
        Gray,
        [XmlEnum("green")]
        Green,
        [XmlEnum("greenYellow")]
        GreenYellow,
        [XmlEnum("honeydew")]
        Honeydew,
        [XmlEnum("hotPink")]
        HotPink,
        [XmlEnum("indianRed")]
        IndianRed,
        [XmlEnum("indigo")]
        Indigo,
        /// <summary>
        /// The members ivory and khaki are lower-case, so callers must write PresetColorValue.ivory
        /// and PresetColorValue.khaki. For these two members the XML string is the same as the
        /// member name.
        /// </summary>
        [XmlEnum("ivory")]
        ivory,
        [XmlEnum("khaki")]
        khaki,
        [XmlEnum("lavender")]
        Lavender,
        [XmlEnum("lavenderBlush")]
        LavenderBlush,
        [XmlEnum("lawnGreen")]
        LawnGreen,
        [XmlEnum("lemonChiffon")]
        LemonChiffon,
        [XmlEnum("ltBlue")]
        LightBlue,
        [XmlEnum("ltCoral")]
        LightCoral,
        [XmlEnum("ltCyan")]
        LightCyan,
        [XmlEnum("ltGoldenrodYellow")]
        LightGoldenrodYellow,
        [XmlEnum("ltGray")]
        LightGray,
        [XmlEnum("ltGreen")]
        LightGreen,
        [XmlEnum("ltPink")]
        LightPink,
        [XmlEnum("ltSalmon")]
        LightSalmon,
        [XmlEnum("ltSeaGreen")]
        LightSeaGreen,
        [XmlEnum("ltSkyBlue")]
        LightSkyBlue,
        [XmlEnum("ltSlateGray")]
        LightSlateGray,
        [XmlEnum("ltSteelBlue")]
        LightSteelBlue,
        [XmlEnum("ltYellow")]
        LightYellow,
        [XmlEnum("lime")]
        Lime,
        [XmlEnum("limeGreen")]
        LimeGreen,
        [XmlEnum("linen")]
        Linen,
        [XmlEnum("magenta")]
        Magenta,
        [XmlEnum("maroon")]
        Maroon,
        /// <summary>
        /// The Medium members serialize with a "med" prefix, for example MediumBlue as "medBlue".
        /// Their attribute strings must keep that exact spelling to round-trip.
        /// </summary>
        [XmlEnum("medAquamarine")]
        MediumAquamarine,
        [XmlEnum("medBlue")]
        MediumBlue,
        [XmlEnum("medOrchid")]
        MediumOrchid,
        [XmlEnum("medPurple")]
        MediumPurple,
        [XmlEnum("medSeaGreen")]
        MediumSeaGreen,
        [XmlEnum("medSlateBlue")]
        MediumSlateBlue,
        [XmlEnum("medSpringGreen")]
        MediumSpringGreen,
        [XmlEnum("medTurquoise")]
        MediumTurquoise,
        [XmlEnum("medVioletRed")]
        MediumVioletRed,
        [XmlEnum("midnightBlue")]
        MidnightBlue,
        [XmlEnum("mintCream")]
        MintCream,
        [XmlEnum("mistyRose")]
        MistyRose,
        [XmlEnum("moccasin")]
        Moccasin,
        [XmlEnum("navajoWhite")]
        NavajoWhite,
        [XmlEnum("navy")]
        Navy,
        [XmlEnum("oldLace")]
        OldLace,
        [XmlEnum("olive")]
        Olive,
        [XmlEnum("oliveDrab")]
        OliveDrab,
        [XmlEnum("orange")]
        Orange,
        [XmlEnum("orangeRed")]
        OrangeRed,
        [XmlEnum("orchid")]
        Orchid,
        [XmlEnum("paleGoldenrod")]
        PaleGoldenrod,
        [XmlEnum("paleGreen")]
        PaleGreen,
        [XmlEnum("paleTurquoise")]
        PaleTurquoise,
        [XmlEnum("paleVioletRed")]
        PaleVioletRed,
        [XmlEnum("papayaWhip")]
        PapayaWhip,
        [XmlEnum("peachPuff")]
        PeachPuff,
        [XmlEnum("peru")]
        Peru,
        [XmlEnum("pink")]
        Pink,
        [XmlEnum("plum")]
        Plum,
        [XmlEnum("powderBlue")]
        PowderBlue,
        [XmlEnum("purple")]
        Purple,
        [XmlEnum("red")]
        Red,
        [XmlEnum("rosyBrown")]
        RosyBrown,
        [XmlEnum("royalBlue")]
        RoyalBlue,
        [XmlEnum("saddleBrown")]
        SaddleBrown,
        [XmlEnum("salmon")]
        Salmon,
        [XmlEnum("sandyBrown")]
        SandyBrown,
        [XmlEnum("seaGreen")]
        SeaGreen,
        [XmlEnum("seaShell")]
        SeaShell,
        [XmlEnum("sienna")]
        Sienna,
        [XmlEnum("silver")]
        Silver,
        [XmlEnum("skyBlue")]
        SkyBlue,
        [XmlEnum("slateBlue")]
        SlateBlue,
        [XmlEnum("slateGray")]
        SlateGray,
        [XmlEnum("snow")]
        Snow,
        [XmlEnum("springGreen")]
        SpringGreen,
        [XmlEnum("steelBlue")]
        SteelBlue,
        [XmlEnum("tan")]
        Tan,
        [XmlEnum("teal")]
        Teal,
        [XmlEnum("thistle")]
        Thistle,
        [XmlEnum("tomato")]
        Tomato,
        /// <summary>
        /// Transparent is serialized like any other member, as the string "transparent", and takes
        /// its numeric value from its place in the list.
        /// </summary>
        [XmlEnum("transparent")]
        Transparent,
        [XmlEnum("turquoise")]
        Turquoise,
        [XmlEnum("violet")]
        Violet,
        [XmlEnum("wheat")]
        Wheat,
        [XmlEnum("white")]
        White,
        [XmlEnum("whiteSmoke")]
        WhiteSmoke,
        [XmlEnum("yellow")]
        Yellow,
        [XmlEnum("yellowGreen")]
        YellowGreen
    }

    /// <summary>
    /// Preset scheme colors.
    /// </summary>
    public enum SchemeColorValue
    {
        /// <summary>
        /// The numbers follow declaration order: Background1 0, Text1 1, Background2 2, Text2 3,
        /// Accent1 to Accent6 4 to 9, Hyperlink 10, FollowedHyperlink 11, phClr 12, Dark1 13,
        /// Light1 14, Dark2 15 and Light2 16. Background1 and Dark1 are distinct values, so a
        /// comparison against one never matches the other.
        /// </summary>
        [XmlEnum("bg1")]
        Background1,
        [XmlEnum("tx1")]
        Text1,
        [XmlEnum("bg2")]
        Background2,
        [XmlEnum("tx2")]
        Text2,
        [XmlEnum("accent1")]
        Accent1,
        [XmlEnum("accent2")]
        Accent2,
        [XmlEnum("accent3")]
        Accent3,
        [XmlEnum("accent4")]
        Accent4,
        [XmlEnum("accent5")]
        Accent5,
        [XmlEnum("accent6")]
        Accent6,
        [XmlEnum("hlink")]
        Hyperlink,
        [XmlEnum("folHlink")]
        FollowedHyperlink,
        /// <summary>
        /// The member phClr keeps the same spelling as its XML string.
        /// </summary>
        [XmlEnum("phClr")]
        phClr,
        [XmlEnum("dk1")]
        Dark1,
        [XmlEnum("lt1")]
        Light1,
        [XmlEnum("dk2")]
        Dark2,
        [XmlEnum("lt2")]
        Light2
    }

    /// <summary>
    /// Preset patterns.
    /// </summary>
    public enum PresetPatternValue
    {
        /// <summary>
        /// The number in each Percent name is not the enum's value. Percent5 through Percent90 take
        /// the values 0 to 11 by position, so Percent50 is 6, and casting a percentage such as 50
        /// to this type does not give Percent50.
        /// </summary>
        [XmlEnum("pct5")]
        Percent5,
        [XmlEnum("pct10")]
        Percent10,
        [XmlEnum("pct20")]
        Percent20,
        [XmlEnum("pct25")]
        Percent25,
        [XmlEnum("pct30")]
        Percent30,
        [XmlEnum("pct40")]
        Percent40,
        [XmlEnum("pct50")]
        Percent50,
        [XmlEnum("pct60")]
        Percent60,
        [XmlEnum("pct70")]
        Percent70,
        [XmlEnum("pct75")]
        Percent75,
        [XmlEnum("pct80")]
        Percent80,
        [XmlEnum("pct90")]
        Percent90,
        /// <summary>
        /// After the twelve Percent members, Horizontal is 12 and later members continue from
        /// there. Any stored integers depend on this order staying unchanged.
        /// </summary>
        [XmlEnum("horz")]
        Horizontal,
        [XmlEnum("vert")]
        Vertical,
        [XmlEnum("ltHorz")]
        LightHorizontal,
        [XmlEnum("ltVert")]
        LightVertical,
        [XmlEnum("dkHorz")]
        DarkHorizontal,
        [XmlEnum("dkVert")]
        DarkVertical,
        [XmlEnum("narHorz")]
        NarrowHorizontal,
        [XmlEnum("narVert")]
        NarrowVertical,
        [XmlEnum("dashHorz")]
        DashHorizontal,
        [XmlEnum("dashVert")]
        DashVertical,
        [XmlEnum("cross")]
        Cross,
        /// <summary>
        /// The diagonal members pair a direction ("dn" or "up") with an optional prefix ("lt",
        /// "dk", "wd" or "dash"). Each combination is a separate member with its own string.
        /// </summary>
        [XmlEnum("dnDiag")]
        DownDiagonal,
        [XmlEnum("upDiag")]
        UpDiagonal,
        [XmlEnum("ltDnDiag")]
        LightDownDiagonal,
        [XmlEnum("ltUpDiag")]
        LightUpDiagonal,
        [XmlEnum("dkDnDiag")]
        DarkDownDiagonal,
        [XmlEnum("dkUpDiag")]
        DarkUpDiagonal,
        [XmlEnum("wdDnDiag")]
        WideDownDiagonal,
        [XmlEnum("wdUpDiag")]
        WideUpDiagonal,
        [XmlEnum("dashDnDiag")]
        DashDownDiagonal,
        [XmlEnum("dashUpDiag")]
        DashUpDiagonal,
        [XmlEnum("diagCross")]
        DiagonalCross,
        /// <summary>
        /// The check, grid and confetti members use "sm" and "lg" prefixes in XML, which become
        /// Small and Large in the member names.
        /// </summary>
        [XmlEnum("smCheck")]
        SmallCheck,
        [XmlEnum("lgCheck")]
        LargeCheck,
        [XmlEnum("smGrid")]
        SmallGrid,
        [XmlEnum("lgGrid")]
        LargeGrid,
        [XmlEnum("dotGrid")]
        DotGrid,
        [XmlEnum("smConfetti")]
        SmallConfetti,
        [XmlEnum("lgConfetti")]
        LargeConfetti,
        [XmlEnum("horzBrick")]
        HorizontalBrick,
        [XmlEnum("diagBrick")]
        DiagonalBrick,
        [XmlEnum("solidDmnd")]
        SolidDiamond,
        [XmlEnum("openDmnd")]
        OpenDiamond,
        [XmlEnum("dotDmnd")]
        DotDiamond,
        [XmlEnum("plaid")]
        Plaid,
        [XmlEnum("sphere")]
        Sphere,
        [XmlEnum("weave")]
        Weave,
        [XmlEnum("divot")]
        Divot,
        [XmlEnum("shingle")]
        Shingle,
        [XmlEnum("wave")]
        Wave,
        [XmlEnum("trellis")]
        Trellis,
        [XmlEnum("zigZag")]
        ZigZag
    }

    /// <summary>
    /// Preset shadow values.
    /// </summary>
    public enum PresetShadowValue
    {
        /// <summary>
        /// Each Shadow member's value is one less than its suffix: Shadow1 is 0 and Shadow10 is 9.
        /// Converting a suffix to a value therefore requires subtracting 1.
        /// </summary>
        [XmlEnum("shdw1")]
        Shadow1,
        [XmlEnum("shdw2")]
        Shadow2,
        [XmlEnum("shdw3")]
        Shadow3,
        [XmlEnum("shdw4")]
        Shadow4,
        [XmlEnum("shdw5")]
        Shadow5,
        [XmlEnum("shdw6")]
        Shadow6,
        [XmlEnum("shdw7")]
        Shadow7,
        [XmlEnum("shdw8")]
        Shadow8,
        [XmlEnum("shdw9")]
        Shadow9,
        [XmlEnum("shdw10")]
        Shadow10,
        [XmlEnum("shdw11")]
        Shadow11,
        [XmlEnum("shdw12")]
        Shadow12,
        [XmlEnum("shdw13")]
        Shadow13,
        [XmlEnum("shdw14")]
        Shadow14,
        [XmlEnum("shdw15")]
        Shadow15,
        [XmlEnum("shdw16")]
        Shadow16,
        [XmlEnum("shdw17")]
        Shadow17,
        [XmlEnum("shdw18")]
        Shadow18,
        [XmlEnum("shdw19")]
        Shadow19,
        /// <summary>
        /// Shadow20 is the last member, with the value 19. Adding members after it keeps all
        /// existing numbers, whereas inserting earlier in the list renumbers every member that
        /// follows.
        /// </summary>
        [XmlEnum("shdw20")]
        Shadow20
    }
}
