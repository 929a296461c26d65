using System;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A colour taken from the theme's colour scheme (schemeClr). The background and text slots
	/// resolve through the default colour mapping: bg1 is lt1, tx1 is dk1, bg2 is lt2, tx2 is dk2.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.29</para>
	public class ThemeColor : ColorBase
	{
		SchemeColorValue value;

		public ThemeColor()
		{
		}

		public ThemeColor(SchemeColorValue value)
		{
			this.value = value;
		}

		/// <summary>
		/// A tinted scheme colour: tint is the share of the scheme colour that is kept, the rest
		/// being white, so 0.2 gives a light version.
		/// </summary>
		public ThemeColor(SchemeColorValue value, double tint)
			: this(value)
		{
			Transforms.Add(new TintTransform(tint * 100000));
		}

		public SchemeColorValue Value
		{
			get { return value; }
			set { this.value = value; }
		}

		protected override Color ResolveRawColor(ColorScheme colorScheme)
		{
			return colorScheme[ToIndex(Value)].ResolveColor(colorScheme);
		}

		/// <summary>
		/// The scheme slot of a scheme colour value; the placeholder colour has none.
		/// </summary>
		internal static ColorSchemeIndex ToIndex(SchemeColorValue value)
		{
			switch (value)
			{
				case SchemeColorValue.Background1:
				case SchemeColorValue.Light1:
					return ColorSchemeIndex.Light1;
				case SchemeColorValue.Text1:
				case SchemeColorValue.Dark1:
					return ColorSchemeIndex.Dark1;
				case SchemeColorValue.Background2:
				case SchemeColorValue.Light2:
					return ColorSchemeIndex.Light2;
				case SchemeColorValue.Text2:
				case SchemeColorValue.Dark2:
					return ColorSchemeIndex.Dark2;
				case SchemeColorValue.Accent1:
					return ColorSchemeIndex.Accent1;
				case SchemeColorValue.Accent2:
					return ColorSchemeIndex.Accent2;
				case SchemeColorValue.Accent3:
					return ColorSchemeIndex.Accent3;
				case SchemeColorValue.Accent4:
					return ColorSchemeIndex.Accent4;
				case SchemeColorValue.Accent5:
					return ColorSchemeIndex.Accent5;
				case SchemeColorValue.Accent6:
					return ColorSchemeIndex.Accent6;
				case SchemeColorValue.Hyperlink:
					return ColorSchemeIndex.Hyperlink;
				case SchemeColorValue.FollowedHyperlink:
					return ColorSchemeIndex.FollowedHyperlink;
				default:
					throw new NotSupportedException(value.ToString());
			}
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("schemeClr"))
			{
				Value = c.GetEnum<SchemeColorValue>("val");
				ReadTransforms(c);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("schemeClr"))
			{
				c.SetEnum("val", Value);
				WriteTransforms(c);
			}
		}
	}
}
