/*
 * Holds one cell style's formatting and protection flags; most values left unset fall back to a
 * Parent record and then to a built-in default. Records are filled from SpreadsheetML 2003 Style
 * elements or from xf elements, changed through typed setters or through SetCellValue and
 * ClearValue keyed by CellProperty, and written back as alignment and protection elements holding
 * only their own values. Font edits go through EnsureFont, which gives the record its own copy of
 * the inherited font before changing it. Equality and a lazily cached hash code cover the record's
 * own values plus its parent, and the property setters clear that cache.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Office.Spreadsheet
{
	using Internals;
	using Office.Core;
	using Office.Spreadsheet.Office2003;
	using HorizontalAlignment2003 = Office.Spreadsheet.Office2003.HorizontalAlignment2003;
	using VerticalCellAlignment2003 = Office.Spreadsheet.Office2003.VerticalCellAlignment2003;
	using Office.Core.Serialization;

	internal class StyleRecord : IOffice2003XmlSerializable, INotifyPropertyChanged, IOfficeXmlSerializable
	{
		/// <summary>
		/// Records start locked, readers fall back to this value, and WriteXml writes a protection
		/// element only when the lock state differs from it.
		/// </summary>
		internal const bool IsLockedDefault = true;
		const bool IsHiddenDefault = false;

		#region IOffice2003XmlSerializable Members

		void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
		{
			// The lookup comes from data shared through the read context and maps ID strings to
			// records; this record is registered under its ID before any child element is read.
			StyleLookup styleIdLookup = context.GetData<StyleLookup>();

			using (ReadContext styleElementContext = context.Read(XmlSpreadsheetConstants.StyleElement))
			{
				styleIdLookup.Add(styleElementContext.GetString(XmlSpreadsheetConstants.XmlSpreadsheetNamespace + XmlSpreadsheetConstants.ID), this);

				// Each test sees whatever element the reader is on after the previous block, so
				// children are recognised in this order: Alignment, Borders, Font, Interior,
				// NumberFormat, then Protection.
				if (styleElementContext.ReaderLocalName == XmlSpreadsheetConstants.AlignmentElement)
				{
					using (ReadContext alignmentElementContext = styleElementContext.Read(XmlSpreadsheetConstants.AlignmentElement))
					{
						// Automatic is left unset so the value still comes from the parent; the
						// cast assumes the 2003 enum and the current enum share numeric values.
						var vertical = alignmentElementContext.GetOptionalEnum<VerticalCellAlignment2003>(alignmentElementContext.Namespace + XmlSpreadsheetConstants.Vertical);
						if (vertical.HasValue && vertical.Value != VerticalCellAlignment2003.Automatic)
							this._verticalAlignment = (VerticalCellAlignment)vertical.Value;

						// A missing attribute reads as Automatic and likewise leaves horizontal
						// alignment unset.
						var horizontal = alignmentElementContext.GetOptionalEnum<HorizontalAlignment2003>(alignmentElementContext.Namespace + XmlSpreadsheetConstants.Horizontal, HorizontalAlignment2003.Automatic);
						if (horizontal != HorizontalAlignment2003.Automatic)
							this._horizontalAlignment = (HorizontalCellAlignment)horizontal;

						this._indentation = alignmentElementContext.GetOptionalDouble(alignmentElementContext.Namespace + XmlSpreadsheetConstants.Indent);

						// Only a true WrapText sets Wrap; false or missing leaves wrapping unset,
						// so it is inherited.
						if (alignmentElementContext.GetOptionalBoolean(alignmentElementContext.Namespace + XmlSpreadsheetConstants.WrapText, false))
							this._textWrapping = TextWrapping.Wrap;

						alignmentElementContext.GetOptionalBoolean(alignmentElementContext.Namespace + XmlSpreadsheetConstants.VerticalText, false);
						// The current rotation is passed as the fallback, so a missing Rotate
						// attribute leaves it unchanged.
						this._textRotation = styleElementContext.GetOptionalInteger(alignmentElementContext.Namespace + XmlSpreadsheetConstants.Rotate, _textRotation);
					}
				}

				if (styleElementContext.ReaderLocalName == XmlSpreadsheetConstants.BordersElement)
				{
					// A fresh Borders replaces any inherited one and reads its own element from
					// the style context.
					Borders = new Borders();
					((IOffice2003XmlSerializable)Borders).ReadXmlSpreadsheet(styleElementContext);
				}

				if (styleElementContext.ReaderLocalName == XmlSpreadsheetConstants.FontElement)
				{
					// Same pattern as Borders: a new Font object reads the Font element itself.
					Font = new Font();
					((IOffice2003XmlSerializable)Font).ReadXmlSpreadsheet(styleElementContext);
				}

				if (styleElementContext.ReaderLocalName == XmlSpreadsheetConstants.InteriorElement)
					ReadInterior(styleElementContext);

				if (styleElementContext.ReaderLocalName == XmlSpreadsheetConstants.NumberFormatElement)
				{
					using (var numberFormatElementContext = styleElementContext.Read(XmlSpreadsheetConstants.NumberFormatElement))
					{
						string formatString = styleElementContext.GetOptionalString(styleElementContext.Namespace + XmlSpreadsheetConstants.Format);
						// A missing code and the built-in named formats, which are not format codes,
						// all map to General; any other string is parsed as a code.
						switch (formatString)
						{
							case null:
							case XmlSpreadsheetConstants.General:
							case XmlSpreadsheetConstants.GeneralNumber:
							case XmlSpreadsheetConstants.GeneralDate:
							case XmlSpreadsheetConstants.LongDate:
							case XmlSpreadsheetConstants.MediumDate:
							case XmlSpreadsheetConstants.ShortDate:
							case XmlSpreadsheetConstants.LongTime:
							case XmlSpreadsheetConstants.MediumTime:
							case XmlSpreadsheetConstants.ShortTime:
							case XmlSpreadsheetConstants.Currency:
							case XmlSpreadsheetConstants.EuroCurrency:
							case XmlSpreadsheetConstants.Fixed:
							case XmlSpreadsheetConstants.Standard:
							case XmlSpreadsheetConstants.Percent:
							case XmlSpreadsheetConstants.Scientific:
							case XmlSpreadsheetConstants.YesNo:
							case XmlSpreadsheetConstants.TrueFalse:
							case XmlSpreadsheetConstants.OnOff:
								Format = Office.Core.Formats.General;
								break;
							default:
								Format = Format.Parse(formatString);
								break;
						}
					}
				}

				// Protection is passed to EatForNow instead of being read, so IsLocked and
				// IsHidden keep their current values on this path.
				styleElementContext.EatForNow(XmlSpreadsheetConstants.Protection);
			}
		}

		/// <summary>
		/// Reads only the Color attribute of Interior and turns it into a pattern fill whose
		/// foreground is that color.
		/// </summary>
		void ReadInterior(ReadContext context)
		{
			using (ReadContext pFormat = context.Read(XmlSpreadsheetConstants.InteriorElement))
			{
				var color = pFormat.GetOptionalString(pFormat.Namespace + XmlSpreadsheetConstants.Color);
				// Without a Color the background stays unset and inherited. The string goes
				// through the WPF ColorConverter, so a value such as "#FFFF00" becomes yellow and
				// a string it cannot parse makes it throw.
				if (color != null)
					Background = new PatternFill { ForegroundColor = (SpreadsheetColor)(Color)ColorConverter.ConvertFromString(color) };
			}
		}

		#endregion

		/// <summary>
		/// Sets one property chosen by a CellProperty key; the value must be boxed as the exact
		/// type each branch casts to, or the cast throws InvalidCastException.
		/// </summary>
		internal void SetCellValue(CellProperty property, object value)
		{
			// The cache is cleared up front because the font branches change _font in place and
			// never pass through a setter that would clear it.
			ResetHashCode();

			CellProperty pCellValue = property;
			switch (pCellValue)
			{
				case CellProperty.Foreground:
					object obj = value;
					// Accepts either a WPF Color or a SpreadsheetColor; the WPF color is converted
					// first.
					if (obj is System.Windows.Media.Color)
						obj = (SpreadsheetColor)(Color)obj;
					Foreground = (SpreadsheetColor)obj;
					break;
				case CellProperty.Background:
					Background = (Fill)value;
					break;
				case CellProperty.FontFamily:
					{
						EnsureFont();
						// Null clears the family on the record's own font, which EnsureFont has
						// just made sure exists. A non-null family is set on a fresh clone, so a
						// Font instance assigned through the Font setter, which other code may
						// still hold, is left unchanged.
						if (value == null)
							_font.FontFamily = null;
						else
						{
							_font = _font.Clone();
							_font.FontFamily = (FontFamily)value;
						}
					}
					break;
				case CellProperty.FontSize:
					// EnsureFont copies any inherited font first, so the parent's font keeps its
					// size.
					EnsureFont();
					_font.Size = (double)value;
					break;
				case CellProperty.FontStyle:
					EnsureFont();
					_font.FontStyle = (FontStyle)value;
					break;
				case CellProperty.FontUnderline:
					EnsureFont();
					_font.Underline = (UnderlineType)value;
					break;
				case CellProperty.FontWeight:
					EnsureFont();
					_font.FontWeight = (System.Windows.FontWeight)value;
					break;
				case CellProperty.HorizontalAlignment:
					HorizontalAlignment = (HorizontalCellAlignment)value;
					break;
				case CellProperty.Indentation:
					// Unboxing needs an int even though the property is a double: a boxed 2 works,
					// but a boxed 2.0 throws.
					Indentation = (int)value;
					break;
				case CellProperty.Format:
					Format = (Format)value;
					break;
				case CellProperty.TextWrapping:
					TextWrapping = (TextWrapping)value;
					break;
				case CellProperty.VerticalAlignment:
					VerticalAlignment = (VerticalCellAlignment)value;
					break;
				case CellProperty.Borders:
					this.Borders = (Borders)value;
					break;
				case CellProperty.IsHidden:
					IsHidden = (bool)value;
					break;
				case CellProperty.IsLocked:
					IsLocked = (bool)value;
					break;
				case CellProperty.Rotation:
					TextRotation = (int)value;
					break;
				case CellProperty.IsVertical:
					// IsVertical, Max and any other key not listed above throw.
					throw new System.NotImplementedException();
				case CellProperty.Max:
					throw new System.NotImplementedException();
				default:
					throw new System.NotImplementedException();
			}
		}

		#region Properties

		/// <summary>
		/// Each font getter takes the value from this record's own font if it has one, otherwise
		/// from the parent's getter, so the chain is walked until a font is found. With no font
		/// anywhere the result is the Normal or None default.
		/// </summary>
		public FontStyle FontStyle
		{
			get
			{
				if (_font == null)
					return _parent == null ? FontStyles.Normal : _parent.FontStyle;
				return _font.FontStyle;
			}
		}

		public UnderlineType FontUnderline
		{
			get
			{
				if (_font == null)
					return _parent == null ? UnderlineType.None : _parent.FontUnderline;
				return _font.Underline;
			}
		}

		public FontWeight FontWeight
		{
			get
			{
				if (_font == null)
					return _parent == null ? FontWeights.Normal : _parent.FontWeight;
				return _font.FontWeight;
			}
		}

		public FontFamily FontFamily
		{
			get
			{
				// Null when no record in the chain has a font.
				if (_font == null && _parent != null)
					return _parent.FontFamily;
				return _font != null ? _font.FontFamily : null;
			}
		}

		internal int Id { get; set; }

		/// <summary>
		/// Null means neither this record nor any ancestor set a horizontal alignment.
		/// </summary>
		public HorizontalCellAlignment? HorizontalAlignment
		{
			get
			{
				if (_horizontalAlignment != null)
					return _horizontalAlignment;
				return _parent != null ? _parent.HorizontalAlignment : (HorizontalCellAlignment?)null;
			}
			set
			{
				_horizontalAlignment = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// Not inherited from the parent; an unset rotation is simply 0.
		/// </summary>
		public int TextRotation
		{
			get { return _textRotation; }
			internal set
			{
				_textRotation = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// A root record with nothing set reports Bottom.
		/// </summary>
		public VerticalCellAlignment VerticalAlignment
		{
			get
			{
				if (_verticalAlignment != null)
					return _verticalAlignment.Value;
				return _parent == null ? VerticalCellAlignment.Bottom : _parent.VerticalAlignment;
			}
			set
			{
				_verticalAlignment = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// A root record with nothing set reports NoWrap.
		/// </summary>
		public TextWrapping TextWrapping
		{
			get
			{
				if (_textWrapping != null)
					return _textWrapping.Value;
				return _parent == null ? TextWrapping.NoWrap : _parent.TextWrapping;
			}
			set
			{
				_textWrapping = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// A root record reports 0; ClearValue(Indentation) makes the record inherit again.
		/// </summary>
		public double Indentation
		{
			get
			{
				if (_indentation != null)
					return _indentation.Value;
				return _parent == null ? 0 : _parent.Indentation;
			}
			set
			{
				_indentation = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// Goes through the inheriting Font getter, so the first font in the parent chain supplies
		/// the color. Only when no record has a font does the recursion end at Black.
		/// </summary>
		public SpreadsheetColor Foreground
		{
			get
			{
				if (Font == null)
					return _parent == null ? (SpreadsheetColor)Colors.Black : _parent.Foreground;
				return Font.Foreground;
			}
			set
			{
				// EnsureFont clones the inherited font first. For example, a child with no font
				// under a parent with a red font gets its own copy of that font set to the new
				// color, while the parent's font stays red.
				EnsureFont();
				_font.Foreground = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// MemberwiseClone copies every field, including the hash cache, Id and PropertyChanged
		/// subscribers. Font, background and borders are then cloned so edits to the copy do not
		/// reach the original, while Format and Parent stay shared.
		/// </summary>
		public StyleRecord Clone()
		{
			var ret = (StyleRecord)this.MemberwiseClone();
			ret._textRotation = this._textRotation;
			if (_format != null)
				ret.Format = Format;

			if (_font != null)
				ret._font = Font.Clone();

			if (_background != null)
				ret.Background = Background.Clone();

			if (_borders != null)
				ret.Borders = _borders.Clone();

			ret._horizontalAlignment = this._horizontalAlignment;
			ret._verticalAlignment = this._verticalAlignment;
			ret._textWrapping = this._textWrapping;
			ret._indentation = this._indentation;
			ret._parent = this._parent;
			return ret;
		}

		/// <summary>
		/// Own format, else the nearest ancestor's; null at the top, which FormatCode reports as
		/// "General".
		/// </summary>
		public Format Format
		{
			get
			{
				if (_format == null && _parent != null)
					return Parent.Format;
				return _format;
			}
			set
			{
				_format = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// Returns the nearest font in the chain, or null if there is none. An inherited font is
		/// the parent's own instance, so changes should go through EnsureFont rather than this
		/// getter.
		/// </summary>
		public Font Font
		{
			get
			{
				if (_font != null)
					return _font;
				return _parent == null ? _font : Parent.Font;
			}
			set
			{
				_font = value;
				ResetHashCode();
			}
		}

		public Fill Background
		{
			get
			{
				if (_background != null)
					return _background;
				return _parent == null ? _background : _parent.Background;
			}
			// Unlike the other setters, this raises PropertyChanged; notifyPropertyChanged also
			// clears the hash cache.
			set
			{
				_background = value;
				notifyPropertyChanged(CellProperty.Background);
			}
		}

		public double FontSize
		{
			// Reports 11 when no record in the chain has a font.
			get { return Font == null ? 11 : Font.Size; }
			set
			{
				EnsureFont().Size = value;
				notifyPropertyChanged(CellProperty.FontSize);
			}
		}
		/// <summary>
		/// Own borders, else the nearest ancestor's, else null.
		/// </summary>
		public Borders Borders
		{
			get
			{
				if (_borders != null)
					return _borders;
				if (this.Parent != null)
					return Parent.Borders;
				return _borders;
			}
			set
			{
				_borders = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// Computed once and reused until ResetHashCode clears the cache.
		/// </summary>
		public override int GetHashCode()
		{
			if (_hashCodeCache == null)
				_hashCodeCache = getHashCodeImp();
			return _hashCodeCache.Value;
		}

		/// <summary>
		/// Unset nullable fields add nothing, because a null Nullable hashes to 0. The parent's
		/// hash is included, so a child's hash is built from its ancestors' cached hashes.
		/// </summary>
		int getHashCodeImp()
		{
			int code = _textRotation.GetHashCode();
			if (_format != null)
				code = Format.GetHashCode();
			if (_font != null)
				code += _font.GetHashCode();
			if (_background != null)
				code += _background.GetHashCode();
			if (_borders != null)
				code += _borders.GetHashCode();
			if (_horizontalAlignment != null)
				code += _horizontalAlignment.Value.GetHashCode();
			if (_verticalAlignment != null)
				code += _verticalAlignment.Value.GetHashCode();
			if (_textWrapping != null)
				code += _textWrapping.Value.GetHashCode();
			code += _indentation.GetHashCode();
			if (Parent != null)
				code += Parent.GetHashCode();
			code += IsLocked.GetHashCode();
			code += IsHidden.GetHashCode();
			return code;
		}

		public override bool Equals(object obj)
		{
			return obj is StyleRecord && Equals((StyleRecord)obj);
		}

		/// <summary>
		/// Mostly compares this record's own values, but TextRotation and Format go through
		/// getters, so an inherited format counts. Parents are compared with Equals recursively, so
		/// identical local values under different parents are not equal.
		/// </summary>
		public bool Equals(StyleRecord record)
		{
			return
				object.Equals(this.TextRotation, record.TextRotation) &&
				object.Equals(Format, record.Format) &&
				object.Equals(_font, record._font) &&
				object.Equals(_background, record._background) &&
				object.Equals(_borders, record._borders) &&
				object.Equals(_horizontalAlignment, record._horizontalAlignment) &&
				object.Equals(_verticalAlignment, record._verticalAlignment) &&
				object.Equals(_textWrapping, record._textWrapping) &&
				object.Equals(_indentation, record._indentation) &&
				object.Equals(Parent, record.Parent) &&
				IsLocked == record.IsLocked &&
				IsHidden == record.IsHidden;
		}

		bool _isLocked = IsLockedDefault;
		public bool IsLocked
		{
			get { return _isLocked; }
			set
			{
				_isLocked = value;
				ResetHashCode();
			}
		}

		/// <summary>
		/// The next GetHashCode call recomputes the hash.
		/// </summary>
		void ResetHashCode()
		{
			_hashCodeCache = null;
		}

		bool _isHidden = IsHiddenDefault;
		public bool IsHidden
		{
			get { return _isHidden; }
			set
			{
				_isHidden = value;
				ResetHashCode();
			}
		}

		#endregion

		/// <summary>
		/// Gives the record a font of its own by cloning the effective, possibly inherited, font,
		/// or by creating a new one. Later in-place edits then affect only this record.
		/// </summary>
		internal Font EnsureFont()
		{
			if (_font == null)
				_font = Font == null ? new Font() : Font.Clone();
			return _font;
		}

		/// <summary>
		/// Only Indentation can be cleared; it returns to inheriting from the parent. Any other key
		/// throws.
		/// </summary>
		internal void ClearValue(CellProperty p)
		{
			switch (p)
			{
				case CellProperty.Indentation:
					_indentation = null;
					ResetHashCode();
					break;
				default:
					throw new System.NotImplementedException();
			}
		}

		#region IStyle Members

		/// <summary>
		/// Supplies the inheriting properties this record leaves unset; TextRotation, IsLocked and
		/// IsHidden are not taken from it.
		/// </summary>
		public StyleRecord Parent { get { return _parent; } set { _parent = value; } }

		/// <summary>
		/// Every property goes through its inheriting getter, so a font member comes from the font
		/// this record owns or inherits, with built-in defaults.
		/// </summary>
		internal object GetCellValue(CellProperty property)
		{
			switch (property)
			{
				case CellProperty.Foreground:
					return Foreground;
				case CellProperty.Background:
					return Background;
				case CellProperty.FontFamily:
					return FontFamily;
				case CellProperty.FontSize:
					return FontSize;
				case CellProperty.FontStyle:
					return FontStyle;
				case CellProperty.FontUnderline:
					return FontUnderline;
				case CellProperty.FontWeight:
					return FontWeight;
				case CellProperty.HorizontalAlignment:
					return HorizontalAlignment;
				case CellProperty.Indentation:
					return Indentation;
				case CellProperty.Format:
					return Format;
				case CellProperty.TextWrapping:
					return TextWrapping;
				case CellProperty.VerticalAlignment:
					return VerticalAlignment;
				default:
					throw new System.NotImplementedException();
			}
		}

		/// <summary>
		/// Gets or sets the string that represents the number format.
		/// </summary>
		public string FormatCode
		{
			// A null format anywhere in the chain reports "General".
			get { return Format == null ? "General" : Format.Code; }
			set
			{
				Format = Format.Parse(value);
				ResetHashCode();
			}
		}

		#endregion

		internal const int VerticalRotation = 255;

		#region Cell Style Formatting
		HorizontalCellAlignment?_horizontalAlignment;
		int _textRotation;

		VerticalCellAlignment? _verticalAlignment;

		TextWrapping? _textWrapping;

		double? _indentation;

		internal int BorderId;

		Office.Core.Format _format;
		#endregion

		Font _font;
		Fill _background;
		Borders _borders;
		StyleRecord _parent;

		/// <summary>
		/// Null means the hash has not been computed since the last change.
		/// </summary>
		int? _hashCodeCache;

		/// <summary>
		/// Reports per-property defaults without looking at any record; null means the property has
		/// no value by default.
		/// </summary>
		static internal object GetDefault(CellProperty p)
		{
			switch (p)
			{
				case CellProperty.Background:
				case CellProperty.Foreground:
				case CellProperty.FontFamily:
				case CellProperty.Format:
				case CellProperty.Borders:
					return null;
				case CellProperty.VerticalAlignment:
					return VerticalCellAlignment.Center;
				case CellProperty.TextWrapping:
					return TextWrapping.NoWrap;
				case CellProperty.FontSize:
					return 11.0;
				case CellProperty.FontUnderline:
					return UnderlineType.None;
				case CellProperty.FontStyle:
					return FontStyles.Normal;
				case CellProperty.FontWeight:
					return FontWeights.Normal;
				case CellProperty.HorizontalAlignment:
					return null;
				case CellProperty.Indentation:
					return 0;
				default:
					return new System.NotImplementedException();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The cache is cleared before handlers run so any hash they read is current. The event
		/// name is the CellProperty member name, for example "Background".
		/// </summary>
		private void notifyPropertyChanged(CellProperty propertyName)
		{
			this.ResetHashCode();

			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName.ToString()));
		}

		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Reads an xf element whose alignment child, if present, must come before protection.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext styleContext = context.Read("xf"))
			{
				if (styleContext.ReaderLocalName == "alignment")
				{
					using (ReadContext alignmentContext = styleContext.Read("alignment"))
					{
						// A missing textRotation reads as 0 and a missing indent as 0. Missing
						// horizontal or vertical leaves those values null, and only a true
						// wrapText sets Wrap.
						this._textRotation = alignmentContext.GetOptionalInteger("textRotation", 0);
						this._horizontalAlignment = alignmentContext.GetOptionalEnum<HorizontalCellAlignment>("horizontal");
						this._verticalAlignment = alignmentContext.GetOptionalEnum<VerticalCellAlignment>("vertical");
						if (alignmentContext.GetOptionalBoolean("wrapText", false))
							this._textWrapping = TextWrapping.Wrap;
						this._indentation = alignmentContext.GetOptionalInteger("indent", 0);
					}
				}
				if (styleContext.ReaderLocalName == "protection")
				{
					using (ReadContext protectionContext = styleContext.Read("protection"))
					{
						// Missing attributes fall back to locked and not hidden.
						this.IsLocked = protectionContext.GetOptionalBoolean("locked", IsLockedDefault);
						this.IsHidden = protectionContext.GetOptionalBoolean("hidden", false);
					}
				}
			}
		}

		/// <summary>
		/// Writes only values set on this record, not inherited ones. The alignment element is
		/// written only when horizontal, vertical, wrapping or a rotation is set; indent goes inside
		/// it.
		/// </summary>
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			WriteContext styleContext = context;

			if (_horizontalAlignment != null || _verticalAlignment != null || _textWrapping != null || _textRotation != 0)
			{
				using (WriteContext alignmentContext = styleContext.Write("alignment"))
				{
					// The textRotation attribute is left out when the rotation is 0.
					alignmentContext.SetOptionalInteger("textRotation", this.TextRotation, 0);

					alignmentContext.SetOptionalEnum<HorizontalCellAlignment>("horizontal", _horizontalAlignment);
					alignmentContext.SetOptionalEnum<VerticalCellAlignment>("vertical", _verticalAlignment);
					// wrapText is written only when wrapping is set on this record: Wrap writes
					// true, and any other value, such as NoWrap, writes false.
					if (_textWrapping != null)
					{
						switch (_textWrapping.Value)
						{
							case TextWrapping.Wrap:
								alignmentContext.SetBoolean("wrapText", true);
								break;
							default:
								alignmentContext.SetBoolean("wrapText", false);
								break;
						}
					}
					alignmentContext.SetOptionalDouble("indent", _indentation);
				}
			}

			// The protection element appears only when a flag differs from its default; inside it,
			// each attribute is omitted when it equals its default.
			if (this.IsLocked != IsLockedDefault || this.IsHidden != IsHiddenDefault)
			{
				using (WriteContext protectionContext = styleContext.Write("protection"))
				{
					protectionContext.SetOptionalBoolean("locked", this.IsLocked, true);
					protectionContext.SetOptionalBoolean("hidden", this.IsHidden, false);
				}
			}

		}

		/// <summary>
		/// Forwards to the explicit interface method so internal callers need no cast.
		/// </summary>
		internal void ReadXml(ReadContext context)
		{
			((IOfficeXmlSerializable)this).ReadXml(context);
		}
		#endregion
	}
}
