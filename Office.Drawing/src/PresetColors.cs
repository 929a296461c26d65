/*
 * Exposes each named preset colour as a static property that builds a PresetColor from the
 * PresetColorValue member with the same name. Nothing is cached and the class has no fields, so
 * every read allocates a fresh object. Two reads of Red give two distinct instances, not one
 * shared object. No setup or call order is needed before any property is read.
 */
namespace Office.Drawing
{
	public static class PresetColors {
		/// <summary>
		/// Every getter has this one shape: a single constructor call with the matching enum
		/// member. A new colour needs both a PresetColorValue member and a getter here.
		/// </summary>
		public static PresetColor AliceBlue {
			 get {return new PresetColor (PresetColorValue.AliceBlue);}
		}

		public static PresetColor AntiqueWhite {
			 get {return new PresetColor (PresetColorValue.AntiqueWhite);}
		}

		public static PresetColor Aqua {
			 get {return new PresetColor (PresetColorValue.Aqua);}
		}

		public static PresetColor Aquamarine {
			 get {return new PresetColor (PresetColorValue.Aquamarine);}
		}

		public static PresetColor Azure {
			 get {return new PresetColor (PresetColorValue.Azure);}
		}

		public static PresetColor Beige {
			 get {return new PresetColor (PresetColorValue.Beige);}
		}

		public static PresetColor Bisque {
			 get {return new PresetColor (PresetColorValue.Bisque);}
		}

		public static PresetColor Black {
			 get {return new PresetColor (PresetColorValue.Black);}
		}

		public static PresetColor BlanchedAlmond {
			 get {return new PresetColor (PresetColorValue.BlanchedAlmond);}
		}

		public static PresetColor Blue {
			 get {return new PresetColor (PresetColorValue.Blue);}
		}

		public static PresetColor BlueViolet {
			 get {return new PresetColor (PresetColorValue.BlueViolet);}
		}

		public static PresetColor Brown {
			 get {return new PresetColor (PresetColorValue.Brown);}
		}

		public static PresetColor BurlyWood {
			 get {return new PresetColor (PresetColorValue.BurlyWood);}
		}

		public static PresetColor CadetBlue {
			 get {return new PresetColor (PresetColorValue.CadetBlue);}
		}

		public static PresetColor Chartreuse {
			 get {return new PresetColor (PresetColorValue.Chartreuse);}
		}

		public static PresetColor Chocolate {
			 get {return new PresetColor (PresetColorValue.Chocolate);}
		}

		public static PresetColor Coral {
			 get {return new PresetColor (PresetColorValue.Coral);}
		}

		/// <summary>
		/// CornFlowerBlue and CornSilk are spelled as their enum members are, so the property names
		/// must follow the enum spelling exactly.
		/// </summary>
		public static PresetColor CornFlowerBlue {
			 get {return new PresetColor (PresetColorValue.CornFlowerBlue);}
		}

		public static PresetColor CornSilk {
			 get {return new PresetColor (PresetColorValue.CornSilk);}
		}

		public static PresetColor Crimson {
			 get {return new PresetColor (PresetColorValue.Crimson);}
		}

		public static PresetColor Cyan {
			 get {return new PresetColor (PresetColorValue.Cyan);}
		}

		public static PresetColor DarkBlue {
			 get {return new PresetColor (PresetColorValue.DarkBlue);}
		}

		public static PresetColor DarkCyan {
			 get {return new PresetColor (PresetColorValue.DarkCyan);}
		}

		public static PresetColor DarkGoldenrod {
			 get {return new PresetColor (PresetColorValue.DarkGoldenrod);}
		}

		/// <summary>
		/// Only the Gray spelling is used here and in the other gray names, so there are no Grey
		/// properties to find.
		/// </summary>
		public static PresetColor DarkGray {
			 get {return new PresetColor (PresetColorValue.DarkGray);}
		}

		public static PresetColor DarkGreen {
			 get {return new PresetColor (PresetColorValue.DarkGreen);}
		}

		public static PresetColor DarkKhaki {
			 get {return new PresetColor (PresetColorValue.DarkKhaki);}
		}

		public static PresetColor DarkMagenta {
			 get {return new PresetColor (PresetColorValue.DarkMagenta);}
		}

		public static PresetColor DarkOliveGreen {
			 get {return new PresetColor (PresetColorValue.DarkOliveGreen);}
		}

		public static PresetColor DarkOrange {
			 get {return new PresetColor (PresetColorValue.DarkOrange);}
		}

		public static PresetColor DarkOrchid {
			 get {return new PresetColor (PresetColorValue.DarkOrchid);}
		}

		public static PresetColor DarkRed {
			 get {return new PresetColor (PresetColorValue.DarkRed);}
		}

		public static PresetColor DarkSalmon {
			 get {return new PresetColor (PresetColorValue.DarkSalmon);}
		}

		public static PresetColor DarkSeaGreen {
			 get {return new PresetColor (PresetColorValue.DarkSeaGreen);}
		}

		public static PresetColor DarkSlateBlue {
			 get {return new PresetColor (PresetColorValue.DarkSlateBlue);}
		}

		public static PresetColor DarkSlateGray {
			 get {return new PresetColor (PresetColorValue.DarkSlateGray);}
		}

		public static PresetColor DarkTurquoise {
			 get {return new PresetColor (PresetColorValue.DarkTurquoise);}
		}

		public static PresetColor DarkViolet {
			 get {return new PresetColor (PresetColorValue.DarkViolet);}
		}

		public static PresetColor DeepPink {
			 get {return new PresetColor (PresetColorValue.DeepPink);}
		}

		public static PresetColor DeepSkyBlue {
			 get {return new PresetColor (PresetColorValue.DeepSkyBlue);}
		}

		public static PresetColor DimGray {
			 get {return new PresetColor (PresetColorValue.DimGray);}
		}

		public static PresetColor DodgerBlue {
			 get {return new PresetColor (PresetColorValue.DodgerBlue);}
		}

		public static PresetColor Firebrick {
			 get {return new PresetColor (PresetColorValue.Firebrick);}
		}

		public static PresetColor FloralWhite {
			 get {return new PresetColor (PresetColorValue.FloralWhite);}
		}

		public static PresetColor ForestGreen {
			 get {return new PresetColor (PresetColorValue.ForestGreen);}
		}

		public static PresetColor Fuchsia {
			 get {return new PresetColor (PresetColorValue.Fuchsia);}
		}

		public static PresetColor Gainsboro {
			 get {return new PresetColor (PresetColorValue.Gainsboro);}
		}

		public static PresetColor GhostWhite {
			 get {return new PresetColor (PresetColorValue.GhostWhite);}
		}

		public static PresetColor Gold {
			 get {return new PresetColor (PresetColorValue.Gold);}
		}

		public static PresetColor Goldenrod {
			 get {return new PresetColor (PresetColorValue.Goldenrod);}
		}

		public static PresetColor Gray {
			 get {return new PresetColor (PresetColorValue.Gray);}
		}

		public static PresetColor Green {
			 get {return new PresetColor (PresetColorValue.Green);}
		}

		public static PresetColor GreenYellow {
			 get {return new PresetColor (PresetColorValue.GreenYellow);}
		}

		public static PresetColor Honeydew {
			 get {return new PresetColor (PresetColorValue.Honeydew);}
		}

		public static PresetColor HotPink {
			 get {return new PresetColor (PresetColorValue.HotPink);}
		}

		public static PresetColor IndianRed {
			 get {return new PresetColor (PresetColorValue.IndianRed);}
		}

		public static PresetColor Indigo {
			 get {return new PresetColor (PresetColorValue.Indigo);}
		}

		/// <summary>
		/// ivory and khaki keep lowercase names matching the enum members they pass, so callers
		/// write PresetColors.ivory and PresetColors.khaki.
		/// </summary>
		public static PresetColor ivory {
			 get {return new PresetColor (PresetColorValue.ivory);}
		}

		public static PresetColor khaki {
			 get {return new PresetColor (PresetColorValue.khaki);}
		}

		/// <summary>
		/// From here on the names go back to leading capitals; the properties stay in alphabetical
		/// order, case aside, and a new one should keep that order.
		/// </summary>
		public static PresetColor Lavender {
			 get {return new PresetColor (PresetColorValue.Lavender);}
		}

		public static PresetColor LavenderBlush {
			 get {return new PresetColor (PresetColorValue.LavenderBlush);}
		}

		public static PresetColor LawnGreen {
			 get {return new PresetColor (PresetColorValue.LawnGreen);}
		}

		public static PresetColor LemonChiffon {
			 get {return new PresetColor (PresetColorValue.LemonChiffon);}
		}

		public static PresetColor LightBlue {
			 get {return new PresetColor (PresetColorValue.LightBlue);}
		}

		public static PresetColor LightCoral {
			 get {return new PresetColor (PresetColorValue.LightCoral);}
		}

		public static PresetColor LightCyan {
			 get {return new PresetColor (PresetColorValue.LightCyan);}
		}

		public static PresetColor LightGoldenrodYellow {
			 get {return new PresetColor (PresetColorValue.LightGoldenrodYellow);}
		}

		public static PresetColor LightGray {
			 get {return new PresetColor (PresetColorValue.LightGray);}
		}

		public static PresetColor LightGreen {
			 get {return new PresetColor (PresetColorValue.LightGreen);}
		}

		public static PresetColor LightPink {
			 get {return new PresetColor (PresetColorValue.LightPink);}
		}

		public static PresetColor LightSalmon {
			 get {return new PresetColor (PresetColorValue.LightSalmon);}
		}

		public static PresetColor LightSeaGreen {
			 get {return new PresetColor (PresetColorValue.LightSeaGreen);}
		}

		public static PresetColor LightSkyBlue {
			 get {return new PresetColor (PresetColorValue.LightSkyBlue);}
		}

		public static PresetColor LightSlateGray {
			 get {return new PresetColor (PresetColorValue.LightSlateGray);}
		}

		public static PresetColor LightSteelBlue {
			 get {return new PresetColor (PresetColorValue.LightSteelBlue);}
		}

		public static PresetColor LightYellow {
			 get {return new PresetColor (PresetColorValue.LightYellow);}
		}

		public static PresetColor Lime {
			 get {return new PresetColor (PresetColorValue.Lime);}
		}

		public static PresetColor LimeGreen {
			 get {return new PresetColor (PresetColorValue.LimeGreen);}
		}

		public static PresetColor Linen {
			 get {return new PresetColor (PresetColorValue.Linen);}
		}

		public static PresetColor Magenta {
			 get {return new PresetColor (PresetColorValue.Magenta);}
		}

		public static PresetColor Maroon {
			 get {return new PresetColor (PresetColorValue.Maroon);}
		}

		public static PresetColor MediumAquamarine {
			 get {return new PresetColor (PresetColorValue.MediumAquamarine);}
		}

		public static PresetColor MediumBlue {
			 get {return new PresetColor (PresetColorValue.MediumBlue);}
		}

		public static PresetColor MediumOrchid {
			 get {return new PresetColor (PresetColorValue.MediumOrchid);}
		}

		public static PresetColor MediumPurple {
			 get {return new PresetColor (PresetColorValue.MediumPurple);}
		}

		public static PresetColor MediumSeaGreen {
			 get {return new PresetColor (PresetColorValue.MediumSeaGreen);}
		}

		public static PresetColor MediumSlateBlue {
			 get {return new PresetColor (PresetColorValue.MediumSlateBlue);}
		}

		public static PresetColor MediumSpringGreen {
			 get {return new PresetColor (PresetColorValue.MediumSpringGreen);}
		}

		public static PresetColor MediumTurquoise {
			 get {return new PresetColor (PresetColorValue.MediumTurquoise);}
		}

		public static PresetColor MediumVioletRed {
			 get {return new PresetColor (PresetColorValue.MediumVioletRed);}
		}

		public static PresetColor MidnightBlue {
			 get {return new PresetColor (PresetColorValue.MidnightBlue);}
		}

		public static PresetColor MintCream {
			 get {return new PresetColor (PresetColorValue.MintCream);}
		}

		public static PresetColor MistyRose {
			 get {return new PresetColor (PresetColorValue.MistyRose);}
		}

		public static PresetColor Moccasin {
			 get {return new PresetColor (PresetColorValue.Moccasin);}
		}

		public static PresetColor NavajoWhite {
			 get {return new PresetColor (PresetColorValue.NavajoWhite);}
		}

		public static PresetColor Navy {
			 get {return new PresetColor (PresetColorValue.Navy);}
		}

		public static PresetColor OldLace {
			 get {return new PresetColor (PresetColorValue.OldLace);}
		}

		public static PresetColor Olive {
			 get {return new PresetColor (PresetColorValue.Olive);}
		}

		public static PresetColor OliveDrab {
			 get {return new PresetColor (PresetColorValue.OliveDrab);}
		}

		public static PresetColor Orange {
			 get {return new PresetColor (PresetColorValue.Orange);}
		}

		public static PresetColor OrangeRed {
			 get {return new PresetColor (PresetColorValue.OrangeRed);}
		}

		public static PresetColor Orchid {
			 get {return new PresetColor (PresetColorValue.Orchid);}
		}

		public static PresetColor PaleGoldenrod {
			 get {return new PresetColor (PresetColorValue.PaleGoldenrod);}
		}

		public static PresetColor PaleGreen {
			 get {return new PresetColor (PresetColorValue.PaleGreen);}
		}

		public static PresetColor PaleTurquoise {
			 get {return new PresetColor (PresetColorValue.PaleTurquoise);}
		}

		public static PresetColor PaleVioletRed {
			 get {return new PresetColor (PresetColorValue.PaleVioletRed);}
		}

		public static PresetColor PapayaWhip {
			 get {return new PresetColor (PresetColorValue.PapayaWhip);}
		}

		public static PresetColor PeachPuff {
			 get {return new PresetColor (PresetColorValue.PeachPuff);}
		}

		public static PresetColor Peru {
			 get {return new PresetColor (PresetColorValue.Peru);}
		}

		public static PresetColor Pink {
			 get {return new PresetColor (PresetColorValue.Pink);}
		}

		public static PresetColor Plum {
			 get {return new PresetColor (PresetColorValue.Plum);}
		}

		public static PresetColor PowderBlue {
			 get {return new PresetColor (PresetColorValue.PowderBlue);}
		}

		public static PresetColor Purple {
			 get {return new PresetColor (PresetColorValue.Purple);}
		}

		public static PresetColor Red {
			 get {return new PresetColor (PresetColorValue.Red);}
		}

		public static PresetColor RosyBrown {
			 get {return new PresetColor (PresetColorValue.RosyBrown);}
		}

		public static PresetColor RoyalBlue {
			 get {return new PresetColor (PresetColorValue.RoyalBlue);}
		}

		public static PresetColor SaddleBrown {
			 get {return new PresetColor (PresetColorValue.SaddleBrown);}
		}

		public static PresetColor Salmon {
			 get {return new PresetColor (PresetColorValue.Salmon);}
		}

		public static PresetColor SandyBrown {
			 get {return new PresetColor (PresetColorValue.SandyBrown);}
		}

		public static PresetColor SeaGreen {
			 get {return new PresetColor (PresetColorValue.SeaGreen);}
		}

		public static PresetColor SeaShell {
			 get {return new PresetColor (PresetColorValue.SeaShell);}
		}

		public static PresetColor Sienna {
			 get {return new PresetColor (PresetColorValue.Sienna);}
		}

		public static PresetColor Silver {
			 get {return new PresetColor (PresetColorValue.Silver);}
		}

		public static PresetColor SkyBlue {
			 get {return new PresetColor (PresetColorValue.SkyBlue);}
		}

		public static PresetColor SlateBlue {
			 get {return new PresetColor (PresetColorValue.SlateBlue);}
		}

		public static PresetColor SlateGray {
			 get {return new PresetColor (PresetColorValue.SlateGray);}
		}

		public static PresetColor Snow {
			 get {return new PresetColor (PresetColorValue.Snow);}
		}

		public static PresetColor SpringGreen {
			 get {return new PresetColor (PresetColorValue.SpringGreen);}
		}

		public static PresetColor SteelBlue {
			 get {return new PresetColor (PresetColorValue.SteelBlue);}
		}

		public static PresetColor Tan {
			 get {return new PresetColor (PresetColorValue.Tan);}
		}

		public static PresetColor Teal {
			 get {return new PresetColor (PresetColorValue.Teal);}
		}

		public static PresetColor Thistle {
			 get {return new PresetColor (PresetColorValue.Thistle);}
		}

		public static PresetColor Tomato {
			 get {return new PresetColor (PresetColorValue.Tomato);}
		}

		/// <summary>
		/// Transparent is built exactly like the other colours. Any difference in how it renders
		/// depends on how PresetColor handles the enum value, not on anything here.
		/// </summary>
		public static PresetColor Transparent {
			 get {return new PresetColor (PresetColorValue.Transparent);}
		}

		public static PresetColor Turquoise {
			 get {return new PresetColor (PresetColorValue.Turquoise);}
		}

		public static PresetColor Violet {
			 get {return new PresetColor (PresetColorValue.Violet);}
		}

		public static PresetColor Wheat {
			 get {return new PresetColor (PresetColorValue.Wheat);}
		}

		public static PresetColor White {
			 get {return new PresetColor (PresetColorValue.White);}
		}

		public static PresetColor WhiteSmoke {
			 get {return new PresetColor (PresetColorValue.WhiteSmoke);}
		}

		public static PresetColor Yellow {
			 get {return new PresetColor (PresetColorValue.Yellow);}
		}

		/// <summary>
		/// The last getter, in the same form: like every property above, each read returns a new
		/// object rather than a shared one.
		/// </summary>
		public static PresetColor YellowGreen {
			 get {return new PresetColor (PresetColorValue.YellowGreen);}
		}
	}
}
