using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A color transform is a child element of the preset and custom color elements which specifies color transformations for a color.
	/// </summary>
	/// <remarks>
	/// Color transform elements are specified in the order they are applied - the first child element is applied first,
	/// and the last child element is applied last.
	/// </remarks>
	/// <para>ECMA-376 Part 1:20.1.2.3.1</para>
	public abstract partial class ColorTransform : IOfficeXmlSerializable
	{
		/// <summary>
		/// Applies the color transform to a supplied color.
		/// </summary>
		public abstract Color Apply(Color c);

		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Each subclass reads and writes its whole element, including the element name. The
		/// explicit interface members below only forward to these two methods.
		/// </summary>
		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteXmlCore(context);
		}

		/// <summary>
		/// Picks the transform type from the current element's local name. For any other name it
		/// returns null without reading anything, so a caller can treat null as the end of the
		/// transform children.
		/// </summary>
		internal static ColorTransform ReadTransform(ReadContext context)
		{
			switch (context.ReaderLocalName)
			{
				case "tint":
					return context.ReadElement<TintTransform>();
				case "satMod":
					return context.ReadElement<SaturationModulationTransform>();
				case "shade":
					return context.ReadElement<ShadeTransform>();
				case "alpha":
					return context.ReadElement<AlphaTransform>();
				case "hueMod":
					return context.ReadElement<HueModulationTransform>();
				case "gamma":
					return context.ReadElement<GammaTransform>();
				case "invGamma":
					return context.ReadElement<InverseGammaTransform>();
				case "lumMod":
					return context.ReadElement<LuminanceModulationTransform>();
				case "lumOff":
					return context.ReadElement<LuminanceOffsetTransform>();
				case "comp":
					return context.ReadElement<ComplementTransform>();
				case "inv":
					return context.ReadElement<InverseTransform>();
				case "gray":
					return context.ReadElement<GrayscaleTransform>();
				case "alphaOff":
					return context.ReadElement<AlphaOffsetTransform>();
				case "alphaMod":
					return context.ReadElement<AlphaModulationTransform>();
				case "hue":
					return context.ReadElement<HueTransform>();
				case "hueOff":
					return context.ReadElement<HueOffsetTransform>();
				case "sat":
					return context.ReadElement<SaturationTransform>();
				case "satOff":
					return context.ReadElement<SaturationOffsetTransform>();
				case "lum":
					return context.ReadElement<LuminanceTransform>();
				case "red":
					return context.ReadElement<RedTransform>();
				case "redOff":
					return context.ReadElement<RedOffsetTransform>();
				case "redMod":
					return context.ReadElement<RedModulationTransform>();
				case "green":
					return context.ReadElement<GreenTransform>();
				case "greenOff":
					return context.ReadElement<GreenOffsetTransform>();
				case "greenMod":
					return context.ReadElement<GreenModulationTransform>();
				case "blue":
					return context.ReadElement<BlueTransform>();
				case "blueOff":
					return context.ReadElement<BlueOffsetTransform>();
				case "blueMod":
					return context.ReadElement<BlueModulationTransform>();
				// This switch only lists the names above. A new transform class is never read back
				// unless its element name is added here.
				default:
					return null;
			}
		}

		#endregion
	}
}
