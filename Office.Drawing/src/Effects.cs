/*
 * Models DrawingML colour, shading and effect elements and moves them between XML and objects.
 * SystemColor turns a system colour name into the matching WPF system colour.
 * ShadeProperties.ReadShapeProperties and Effect.ReadEffect pick the subclass to read from the
 * reader's current element name, and return null for names they do not list. Each concrete class
 * reads and writes its own element through ReadXmlCore and WriteXmlCore, which the explicit
 * IOfficeXmlSerializable members forward to. OuterShadowEffect also builds a WPF
 * DropShadowBitmapEffect from its stored values.
 */
using System;
using System.IO;
using Office.Core.Serialization;
using System.Windows.Media;
using Office.Drawing.Internals;

namespace Office.Drawing {
	public class SystemColor : ColorBase {

		/// <summary>
		/// Holds the system colour name that the sysClr element's val attribute reads into and
		/// writes from.
		/// </summary>
		SystemColorValue _val;

		public SystemColorValue Value {
			get { return _val; }
			set { _val = value; }
		}

		/// <summary>
		/// Maps each SystemColorValue to a WPF SystemColors property, so the result comes from the
		/// system's current settings and not from colorScheme, which this method never uses.
		/// Several names differ between the two sides: Background gives DesktopColor, ButtonFace
		/// gives ControlColor, HotLight gives HotTrackColor and InfoBk gives InfoColor. Any enum
		/// value without a case throws NotSupportedException, so a new SystemColorValue member
		/// needs its own case here.
		/// </summary>
		protected override Color ResolveRawColor(ColorScheme colorScheme) {
			switch (Value) {
				case SystemColorValue.DarkShadow3D:
					return System.Windows.SystemColors.ControlDarkDarkColor;
				case SystemColorValue.Light3D:
					return System.Windows.SystemColors.ControlLightColor;
				case SystemColorValue.ActiveBorder:
					return System.Windows.SystemColors.ActiveBorderColor;
				case SystemColorValue.ActiveCaption:
					return System.Windows.SystemColors.ActiveCaptionColor;
				case SystemColorValue.AppWorkspace:
					return System.Windows.SystemColors.AppWorkspaceColor;
				case SystemColorValue.Background:
					return System.Windows.SystemColors.DesktopColor;
				case SystemColorValue.ButtonFace:
					return System.Windows.SystemColors.ControlColor;
				case SystemColorValue.ButtonHighlight:
					return System.Windows.SystemColors.ControlLightLightColor;
				case SystemColorValue.ButtonShadow:
					return System.Windows.SystemColors.ControlDarkColor;
				case SystemColorValue.ButtonText:
					return System.Windows.SystemColors.ControlTextColor;
				case SystemColorValue.CaptionText:
					return System.Windows.SystemColors.ActiveCaptionTextColor;
				case SystemColorValue.GradientActiveCaption:
					return System.Windows.SystemColors.GradientActiveCaptionColor;
				case SystemColorValue.GradientInactiveCaption:
					return System.Windows.SystemColors.GradientInactiveCaptionColor;
				case SystemColorValue.GrayText:
					return System.Windows.SystemColors.GrayTextColor;
				case SystemColorValue.Highlight:
					return System.Windows.SystemColors.HighlightColor;
				case SystemColorValue.HighlightText:
					return System.Windows.SystemColors.HighlightTextColor;
				case SystemColorValue.HotLight:
					return System.Windows.SystemColors.HotTrackColor;
				case SystemColorValue.InactiveBorder:
					return System.Windows.SystemColors.InactiveBorderColor;
				case SystemColorValue.InactiveCaption:
					return System.Windows.SystemColors.InactiveCaptionColor;
				case SystemColorValue.InactiveCaptionText:
					return System.Windows.SystemColors.InactiveCaptionTextColor;
				case SystemColorValue.InfoBk:
					return System.Windows.SystemColors.InfoColor;
				case SystemColorValue.InfoText:
					return System.Windows.SystemColors.InfoTextColor;
				case SystemColorValue.Menu:
					return System.Windows.SystemColors.MenuColor;
				case SystemColorValue.MenuBar:
					return System.Windows.SystemColors.MenuBarColor;
				case SystemColorValue.MenuHighlight:
					return System.Windows.SystemColors.MenuHighlightColor;
				case SystemColorValue.MenuText:
					return System.Windows.SystemColors.MenuTextColor;
				case SystemColorValue.ScrollBar:
					return System.Windows.SystemColors.ScrollBarColor;
				case SystemColorValue.Window:
					return System.Windows.SystemColors.WindowColor;
				case SystemColorValue.WindowFrame:
					return System.Windows.SystemColors.WindowFrameColor;
				case SystemColorValue.WindowText:
					return System.Windows.SystemColors.WindowTextColor;
				default:
					throw new NotSupportedException();
			}
		}

		internal override void ReadXmlCore(ReadContext context) {
			// Unlike the optional reads elsewhere in this file, val is read with no default, and
			// the colour transforms are read after it inside the same sysClr scope.
			using (var r = context.Read("sysClr")) {
				Value = r.GetEnum<SystemColorValue>("val");
				ReadTransforms(r);
			}
		}

		internal override void WriteXmlCore(WriteContext context) {
			// Mirrors ReadXmlCore: it writes val and then the transforms, all inside one sysClr
			// element.
			using (var w = context.Write("sysClr")) {
				w.SetEnum<SystemColorValue>("val", Value);
				WriteTransforms(w);
			}
		}

	}

	/// <summary>
	/// Base for gradient shading kinds; its explicit interface members only forward to the abstract
	/// core methods, so each subclass supplies its own element handling.
	/// </summary>
	public abstract class ShadeProperties : IOfficeXmlSerializable {

		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context) {
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context) {
			WriteXmlCore(context);
		}

		/// <summary>
		/// PassAttributes is called before the switch on ReaderLocalName, and a name other than lin
		/// or path returns null, so callers must allow for a missing shade.
		/// </summary>
		internal static ShadeProperties ReadShapeProperties(ReadContext context) {
			context.PassAttributes();
			switch (context.ReaderLocalName) {
				case "lin":
					return context.ReadElement<LinearShadeProperties>();
				case "path":
					return context.ReadElement<PathShadeProperties>();
				default:
					return null;
			}
		}

	}

	public class PathShadeProperties : ShadeProperties {

		/// <summary>
		/// Backing fields for FillToRectangle and Path; both are set by ReadXmlCore.
		/// </summary>
		RelativeRectangle fillToRect;
		PathShadeType path;

		public RelativeRectangle FillToRectangle {
			get { return fillToRect; }
			set { fillToRect = value; }
		}

		public PathShadeType Path {
			get { return path; }
			set { path = value; }
		}

		internal override void ReadXmlCore(ReadContext context) {
			using (var r = context.Read("path")) {
				// An absent path attribute reads as Shape, and the writer leaves out Shape, so a
				// file without the attribute round-trips unchanged.
				Path = r.GetOptionalEnum<PathShadeType>("path", PathShadeType.Shape);
				// fillToRect is read as a child element of path, after the attribute.
				FillToRectangle = r.ReadElementAs<RelativeRectangle>("fillToRect");
			}
		}

		internal override void WriteXmlCore(WriteContext context) {
			using (var w = context.Write("path")) {
				w.SetOptionalEnum<PathShadeType>("path", Path, PathShadeType.Shape);
				// Writes the rectangle back as the fillToRect child, matching the name used when
				// reading.
				w.WriteElementAs(FillToRectangle, "fillToRect");
			}
		}

	}

	public abstract class Effect : IOfficeXmlSerializable {

		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context) {
			ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context) {
			WriteXmlCore(context);
		}

		/// <summary>
		/// Dispatches on the current element's local name to one Effect subclass per DrawingML
		/// effect element, including the cont container and the effect reference. An unlisted name
		/// returns null and reads nothing, so a new effect type needs a case here as well as a
		/// class.
		/// </summary>
		internal static Effect ReadEffect(ReadContext context) {
			switch (context.ReaderLocalName) {
				case "alphaCeiling":
					return context.ReadElement<AlphaCeilingEffect>();
				case "alphaBiLevel":
					return context.ReadElement<AlphaBiLevelEffect>();
				case "alphaRepl":
					return context.ReadElement<AlphaReplaceEffect>();
				case "clrRepl":
					return context.ReadElement<ColorReplaceEffect>();
				case "grayscl":
					return context.ReadElement<GrayscaleEffect>();
				case "duotone":
					return context.ReadElement<DuotoneEffect>();
				case "clrChange":
					return context.ReadElement<ColorChangeEffect>();
				case "cont":
					return context.ReadElement<EffectContainer>();
				case "effect":
					return context.ReadElement<EffectReference>();
				case "alphaFloor":
					return context.ReadElement<AlphaFloorEffect>();
				case "alphaInv":
					return context.ReadElement<AlphaInverseEffect>();
				case "alphaMod":
					return context.ReadElement<AlphaModulateEffect>();
				case "alphaModFix":
					return context.ReadElement<AlphaModulateFixedEffect>();
				case "alphaOutset":
					return context.ReadElement<AlphaOutsetEffect>();
				case "biLevel":
					return context.ReadElement<BiLevelEffect>();
				case "blend":
					return context.ReadElement<BlendEffect>();
				case "blur":
					return context.ReadElement<BlurEffect>();
				case "fill":
					return context.ReadElement<FillEffect>();
				case "fillOverlay":
					return context.ReadElement<FillOverlayEffect>();
				case "glow":
					return context.ReadElement<GlowEffect>();
				case "hsl":
					return context.ReadElement<HslEffect>();
				case "innerShdw":
					return context.ReadElement<InnerShadowEffect>();
				case "lum":
					return context.ReadElement<LuminanceEffect>();
				case "outerShdw":
					return context.ReadElement<OuterShadowEffect>();
				case "prstShdw":
					return context.ReadElement<PresetShadowEffect>();
				case "reflection":
					return context.ReadElement<ReflectionEffect>();
				case "relOff":
					return context.ReadElement<RelativeOffsetEffect>();
				case "softEdge":
					return context.ReadElement<SoftEdgesEffect>();
				case "tint":
					return context.ReadElement<TintEffect>();
				case "xfrm":
					return context.ReadElement<TransformEffect>();
				default:
					return null;
			}
		}
	}

	public abstract class ImageEffect : Effect {

		/// <summary>
		/// Builds a WPF bitmap effect for rendering; the colour scheme is passed through so that
		/// scheme-based colours can be resolved.
		/// </summary>
		public abstract System.Windows.Media.Effects.BitmapEffect BitmapEffect(ColorScheme colorScheme);

	}

	public class OuterShadowEffect : ImageEffect {

		/// <summary>
		/// Starts as true to match the default used when reading and writing rotWithShape.
		/// </summary>
		bool rotWithShape = true;
		RectAlignment alignment;
		int blurRad;
		ColorBase color;
		double dir;
		double dist;
		int kx;
		int ky;
		/// <summary>
		/// Backing field for Sx.
		/// </summary>
		int sb;
		int sy;


		public bool RotateWithShape {
			get { return rotWithShape; }
			set { rotWithShape = value; }
		}

		public RectAlignment Alignment {
			get { return alignment; }
			set { alignment = value; }
		}

		public int Ky {
			get { return ky; }
			set { ky = value; }
		}

		public int Kx {
			get { return kx; }
			set { kx = value; }
		}

		public int Sy {
			get { return sy; }
			set { sy = value; }
		}


		public ColorBase Color {
			get { return color; }
			set { color = value; }
		}

		public int BlurRad {
			get { return blurRad; }
			set { blurRad = value; }
		}

		public double Distance {
			get { return dist; }
			set { dist = value; }
		}

		/// <summary>
		/// Direction, in degree angles.
		/// </summary>
		public double Direction {
			get { return dir; }
			set { dir = value; }
		}

		public int Sx {
			get { return sb; }
			set { sb = value; }
		}

		internal override void ReadXmlCore(ReadContext context) {
			using (var r = context.Read("outerShdw")) {
				BlurRad = r.GetOptionalInteger("blurRad", 0);
				// dist is read as a 64-bit integer and converted by EmuConverter before it is
				// stored, so Distance does not hold the raw attribute value.
				Distance = EmuConverter.FromEmu(r.GetOptionalInteger64("dist", 0L));
				// FromAngle divides by 60000 and flips the sign: dir 5400000 gives -90 and dir
				// 2700000 gives -45. No wrapping is done, so values stay in the range the
				// attribute gives, made negative.
				Direction = FromAngle(r.GetOptionalInteger("dir", 0));
				// Scale attributes default to 100000 and skew attributes to 0; the writer uses the
				// same defaults, so values equal to them are left out.
				Sx = r.GetOptionalInteger("sx", 100000);
				Sy = r.GetOptionalInteger("sy", 100000);
				Kx = r.GetOptionalInteger("kx", 0);
				Ky = r.GetOptionalInteger("ky", 0);
				// Alignment is read as Bottom when "algn" is absent, and Bottom is also the value the
				// writer leaves out.
				alignment = r.GetOptionalEnum<RectAlignment>("algn", RectAlignment.Bottom);
				RotateWithShape = r.GetOptionalBoolean("rotWithShape", true);
				// The shadow colour is read from the child element through ColorBase.ReadColor,
				// after all the attributes.
				Color = ColorBase.ReadColor(r);
			}
		}

		/// <summary>
		/// Converts the attribute's integer angle to degrees with the sign flipped; ToAngle
		/// reverses this.
		/// </summary>
		private static double FromAngle(int i) {
			return  -((double) i) / 60000;
		}

		/// <summary>
		/// Multiplies by -60000 and truncates toward zero: -90 gives 5400000 and 45.5 gives
		/// -2730000, so fractions below one 60000th of a degree are lost.
		/// </summary>
		private static int ToAngle(double i) {
			return (int) (-i * 60000);
		}

		internal override void WriteXmlCore(WriteContext context) {
			using (var w = context.Write("outerShdw")) {
				w.SetOptionalInteger("blurRad", BlurRad, 0);
				// Converts Distance back with EmuConverter.ToEmu, so a value read by ReadXmlCore
				// is written in the same unit it was read in.
				w.SetOptionalInteger64("dist", EmuConverter.ToEmu(Distance), 0L);
				w.SetOptionalInteger("dir", ToAngle(Direction), 0);
				w.SetOptionalInteger("sx", Sx, 100000);
				w.SetOptionalInteger("sy", Sy, 100000);
				w.SetOptionalInteger("kx", Kx, 0);
				w.SetOptionalInteger("ky", Ky, 0);
				w.SetOptionalEnum<RectAlignment>("algn", Alignment, RectAlignment.Bottom);
				w.SetOptionalBoolean("rotWithShape", RotateWithShape, true);
				// The colour is written as a child element after the attributes, in the same order
				// ReadXmlCore reads them.
				w.WriteElement(Color);
			}
		}


		/// <summary>
		/// Only Color, Direction and Distance reach the WPF effect. BlurRad, the scale and skew
		/// values, Alignment and RotateWithShape are not used, and Noise and Softness are always 0.
		/// Direction is passed on as stored, in its sign-flipped form, and Distance becomes
		/// ShadowDepth with no further scaling.
		/// </summary>
		public override System.Windows.Media.Effects.BitmapEffect BitmapEffect(ColorScheme colorScheme) {
			return new System.Windows.Media.Effects.DropShadowBitmapEffect() {
				Color = Color.ResolveColor(colorScheme),
				Direction = Direction,
				Noise = 0,
				Softness = 0,
				ShadowDepth = Distance
			};
		}
	}

}
