/*
 * Holds text character formatting: flags and numbers stored as attributes, plus line, fill,
 * effect, highlight, underline, font, hyperlink and extension children, inside an element whose
 * name the caller gives. ReadXmlAs and WriteXmlAs mirror each other in order and defaults, and
 * they convert the font size between hundredths of a point and WPF units. The same values drive
 * WPF rendering: Style packs size, Latin family, weight and style into a Style, and ApplyTo sets
 * those plus the foreground directly on an Inline.
 */
using System;
using System.Collections.Generic;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

namespace Office.Drawing
{
	public class TextCharacterProperties : IOfficeXmlSerializableAs
	{
		private TextUnderlineFillBase _TextUnderlineFill;
		private TextUnderlineLine _TextUnderlineLine;
		private string altLang;
		private Nullable<bool> b;
		private Nullable<int> baseline;
		private TextCapsType cap;
		private FontFamily cs;
		/// <summary>
		/// Starts true, matching the default used when "dirty" is read and written; smtClean below
		/// follows the same pattern.
		/// </summary>
		private bool dirty = true;
		private FontFamily ea;
		private EffectProperties effectProperties;
		private bool err;
		private FillProperties fFillProperties;
		private Nullable<double> fontSize;
		private ColorBase highlight;
		private Hyperlink hlinkClick;
		private Nullable<bool> i;
		private Nullable<int> kern;
		private bool _kumimoji;
		private string lang;
		private FontFamily latin;
		private LineProperties ln;
		private bool noProof;
		private bool normalizeH;
		private bool smtClean = true;
		private int smtId;
		private Nullable<int> spc;
		private TextStrikeType strike;
		private FontFamily sym;
		private TextUnderlineType u;
		private OfficeArtExtensionList extLst;

		public Hyperlink HyperlinkClick
		{
			get { return hlinkClick; }
			set { hlinkClick = value; }
		}
		public Nullable<double> FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}
		public FontFamily Latin
		{
			get { return latin; }
			set { latin = value; }
		}
		public FontFamily EastAsian
		{
			get { return ea; }
			set { ea = value; }
		}
		public FontFamily Cs
		{
			get { return cs; }
			set { cs = value; }
		}
		public FontFamily Sym
		{
			get { return sym; }
			set { sym = value; }
		}
		public bool Kumimoji
		{
			get { return _kumimoji; }
			set { _kumimoji = value; }
		}
		public string Language
		{
			get { return lang; }
			set { lang = value; }
		}
		public string AlternateLanguage
		{
			get { return altLang; }
			set { altLang = value; }
		}
		public Nullable<bool> Bold
		{
			get { return b; }
			set { b = value; }
		}
		public Nullable<bool> Italic
		{
			get { return i; }
			set { i = value; }
		}
		public TextUnderlineType Underline
		{
			get { return u; }
			set { u = value; }
		}
		public TextStrikeType Strike
		{
			get { return strike; }
			set { strike = value; }
		}
		public Nullable<int> Kern
		{
			get { return kern; }
			set { kern = value; }
		}
		public TextCapsType Capitalization
		{
			get { return cap; }
			set { cap = value; }
		}
		public Nullable<int> Spacing
		{
			get { return spc; }
			set { spc = value; }
		}
		public bool NormalizedHeight
		{
			get { return normalizeH; }
			set { normalizeH = value; }
		}
		public Nullable<int> Baseline
		{
			get { return baseline; }
			set { baseline = value; }
		}
		public bool NoProof
		{
			get { return noProof; }
			set { noProof = value; }
		}
		public bool Dirty
		{
			get { return dirty; }
			set { dirty = value; }
		}
		public bool SpellingError
		{
			get { return err; }
			set { err = value; }
		}
		public bool SmartTagClean
		{
			get { return smtClean; }
			set { smtClean = value; }
		}
		public int SmartTagId
		{
			get { return smtId; }
			set { smtId = value; }
		}
		public LineProperties LineProperties
		{
			get { return ln; }
			set { ln = value; }
		}
		public FillProperties FillProperties
		{
			get { return fFillProperties; }
			set { fFillProperties = value; }
		}
		public EffectProperties EffectProperties
		{
			get { return effectProperties; }
			set { effectProperties = value; }
		}
		public ColorBase Highlight
		{
			get { return highlight; }
			set { highlight = value; }
		}
		public TextUnderlineLine TextUnderlineLine
		{
			get { return _TextUnderlineLine; }
			set { _TextUnderlineLine = value; }
		}
		public TextUnderlineFillBase TextUnderlineFill
		{
			get { return _TextUnderlineFill; }
			set { _TextUnderlineFill = value; }
		}

		/// <summary>
		/// Builds a new Style on each get from GetAllSetters, so it carries only font size, Latin
		/// family, weight and style. Fill, underline and effects are not part of it, and changing
		/// the returned style does not change this object.
		/// </summary>
		public Style Style
		{
			get
			{
				var style = new Style();
				foreach(var setter in GetAllSetters())
					style.Setters.Add(setter);
				return style;
			}
		}

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			// Attributes are read first, and then child elements in a fixed order that WriteXmlAs
			// repeats.
			using (var rc = context.Read(name))
			{
				this.Kumimoji = rc.GetOptionalBoolean("kumimoji", defVal: false);
				this.lang = rc.GetOptionalString("lang");
				this.altLang = rc.GetOptionalString("altLang");
				var sz = rc.GetOptionalInteger("sz");
				// sz is in hundredths of a point and FontSize is in WPF units of 1/96 inch, so the
				// value is divided by 100 and scaled by 96/72. For example, sz 1800 gives 18
				// points and a FontSize of 24. A missing sz leaves FontSize null.
				this.FontSize = sz.HasValue 
					? sz.Value/100.0 * 4.0/3.0 
					: (double?)null;
				// Bold and italic have no default, so a missing "b" or "i" stays null and is not
				// applied to the text.
				this.b = rc.GetOptionalBoolean("b");
				this.i = rc.GetOptionalBoolean("i");
				// Unlike b and i, these enum and flag attributes fall back to fixed defaults, so
				// they are never null after a read; the same defaults are passed when writing.
				this.u = rc.GetOptionalEnum("u", defVal: TextUnderlineType.None);
				this.strike = rc.GetOptionalEnum("strike", defVal: TextStrikeType.NoStrike);
				this.kern = rc.GetOptionalInteger("kern");
				this.cap = rc.GetOptionalEnum("cap", defVal: TextCapsType.None);
				this.spc = rc.GetOptionalInteger("spc");
				this.normalizeH = rc.GetOptionalBoolean("normalizeH", defVal: false);
				this.baseline = rc.GetOptionalInteger("baseline");
				this.noProof = rc.GetOptionalBoolean("noProof", defVal: false);
				this.dirty = rc.GetOptionalBoolean("dirty", defVal: true);
				this.err = rc.GetOptionalBoolean("err", defVal: false);
				this.smtClean = rc.GetOptionalBoolean("smtClean", defVal: true);
				this.smtId = rc.GetOptionalInteger("smtId", defVal: 0);

				this.LineProperties = rc.ReadOptionalElement<LineProperties>("ln");

				this.FillProperties = Office.Drawing.FillProperties.ReadFillProperties(rc);

				// EffectProperties is null unless the current child is "effectLst" or "effectDag".
				this.EffectProperties = Office.Drawing.EffectProperties.ReadEffectProperties(rc);

				this.Highlight = ColorBase.ReadOptionalColorAs("highlight", rc);

				this.TextUnderlineLine = Office.Drawing.TextUnderlineLine.ReadTextUnderlineLine(rc);

				this.TextUnderlineFill = Office.Drawing.TextUnderlineFillBase.ReadTextUnderlineFill(rc);

				// Four font slots are read by name, but only Latin feeds the WPF font family in
				// Style and ApplyTo.
				this.Latin = TextFont.ReadOptionalFontFamily("latin", rc);

				this.EastAsian = TextFont.ReadOptionalFontFamily("ea", rc);

				this.Cs = TextFont.ReadOptionalFontFamily("cs", rc);

				this.Sym = TextFont.ReadOptionalFontFamily("sym", rc);

				this.HyperlinkClick = rc.ReadOptionalElementAs<Hyperlink>("hlinkClick");
				this.HyperlinkMouseOver = rc.ReadOptionalElementAs<Hyperlink>("hlinkMouseOver");

				// The extension list is kept only so that WriteXmlAs can write it back.
				this.extLst = rc.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		/// <summary>
		/// Protected, so it is set only by reading or by subclasses, and it is written back as
		/// "hlinkMouseOver".
		/// </summary>
		protected Hyperlink HyperlinkMouseOver { get; set; }

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (var rc = context.Write(name))
			{
				rc.SetOptionalBoolean("kumimoji", this.Kumimoji, defVal: false);
				rc.SetOptionalString("lang", lang);
				rc.SetOptionalString("altLang", altLang);
				// sz is written only when FontSize has a value; the WPF units are turned back into
				// hundredths of a point and rounded. For example, FontSize 24 gives 1800 and
				// FontSize 11 gives 825.
				if (this.FontSize.HasValue)
				{
					var sz = (int)Math.Round(this.FontSize.Value * 100.0 / 4.0 * 3.0);
					rc.SetInteger("sz", sz);
				}
				// The nullable b and i go to SetOptionalBoolean without a default, mirroring how
				// they were read.
				rc.SetOptionalBoolean("b", b);
				rc.SetOptionalBoolean("i", i);
				rc.SetOptionalEnum("u", this.u, defVal: TextUnderlineType.None);
				rc.SetOptionalEnum("strike", this.strike, defVal: TextStrikeType.NoStrike);
				rc.SetOptionalInteger("kern", kern);
				rc.SetOptionalEnum("cap", this.cap, defVal: TextCapsType.None);
				rc.SetOptionalInteger("spc", spc);
				rc.SetOptionalBoolean("normalizeH", this.normalizeH, defVal: false);
				rc.SetOptionalInteger("baseline", baseline);
				rc.SetOptionalBoolean("noProof", this.noProof, defVal: false);
				rc.SetOptionalBoolean("dirty", this.dirty, defVal: true);
				rc.SetOptionalBoolean("err", this.err, defVal: false);
				rc.SetOptionalBoolean("smtClean", this.smtClean, defVal: true);
				rc.SetOptionalInteger("smtId", this.smtId, defVal: 0);

				rc.WriteOptionalElement(this.LineProperties);

				rc.WriteOptionalElement(this.FillProperties);

				rc.WriteOptionalElement(this.EffectProperties);

				// Highlight is written only when set, under the name "highlight", mirroring
				// ReadOptionalColorAs.
				if (highlight != null) highlight.WriteXmlAs(rc, "highlight");

				rc.WriteOptionalElement(this.TextUnderlineLine);

				rc.WriteOptionalElement(this.TextUnderlineFill);

				// Latin is written with WriteFontFamily behind the null check here, while the
				// other three fonts go through WriteOptionalFontFamily.
				if (Latin != null) TextFont.WriteFontFamily(this.latin, "latin", rc);

				TextFont.WriteOptionalFontFamily(this.EastAsian, "ea", rc);

				TextFont.WriteOptionalFontFamily(this.cs, "cs", rc);

				TextFont.WriteOptionalFontFamily(this.Sym, "sym", rc);

				rc.WriteOptionalElementAs(this.HyperlinkClick, "hlinkClick");
				rc.WriteOptionalElementAs(this.HyperlinkMouseOver, "hlinkMouseOver");

				rc.WriteOptionalElement(this.extLst);
			}
		}

		/// <summary>
		/// Yields a WPF setter for each property that is set: weight from Bold, foreground brush
		/// from FillProperties and the given color scheme, family from Latin, size from FontSize,
		/// and style from Italic. Unset properties yield nothing, so they leave the target's own
		/// value alone.
		/// </summary>
		IEnumerable<Setter> GetPropertyValues(ColorScheme colorScheme)
		{
			if(Bold != null)
				yield return new Setter(TextElement.FontWeightProperty, Bold.Value ? FontWeights.Bold : FontWeights.Normal);
			if(FillProperties != null)
				yield return new Setter(TextElement.ForegroundProperty, FillProperties.ToBrush(colorScheme));
			if(Latin != null)
				yield return new Setter(TextElement.FontFamilyProperty, Latin);
			if(FontSize != null)
				yield return new Setter(TextElement.FontSizeProperty, FontSize.Value);
			if(Italic != null)
				yield return new Setter(TextElement.FontStyleProperty, Italic.Value ? FontStyles.Italic : FontStyles.Normal);

		}
		
		/// <summary>
		/// Sets the values directly on the inline instead of through a Style. No color scheme is
		/// passed, so the foreground brush is built from FillProperties without one.
		/// </summary>
		internal void ApplyTo(Inline inline)
		{
			foreach(var setter in GetPropertyValues(colorScheme: null))
				inline.SetValue(setter.Property, setter.Value);
		}

		/// <summary>
		/// Same as GetPropertyValues without the foreground setter and in a different order; size
		/// and family are read from the fields, which the properties return unchanged.
		/// </summary>
		IEnumerable<Setter> GetAllSetters()
		{
			if(fontSize != null)
				yield return new Setter(TextElement.FontSizeProperty, fontSize.Value);
			if(latin != null)
				yield return new Setter(TextElement.FontFamilyProperty, latin);
			if (Bold != null)
				yield return new Setter(TextElement.FontWeightProperty, Bold.Value ? FontWeights.Bold : FontWeights.Normal);
			
			if(Italic != null)
				yield return new Setter(TextElement.FontStyleProperty, Italic.Value ? FontStyles.Italic : FontStyles.Normal);
		}

		#endregion
    }
}
