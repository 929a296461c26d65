namespace Office.Spreadsheet
{
	using System;

	using Office.Core.Serialization;

	/// <summary>
	/// Defines the contents of a cell interior, including background pattern and colors.  Patterns in a
	/// cell can be solid (default) or can consist of two alternating colors arranged in various patterns.  For
	/// example, one cell could use a default, solid background color while another might contain a
	/// light- gray and red diagonal striped pattern.
	/// </summary>
	public class PatternFill : Fill
	{
		SpreadsheetColor _fgColor;
		SpreadsheetColor _bgColor;

		/// <summary>
		/// Default constructor.  Sets the pattern to the standard, solid type
		/// </summary>
		public PatternFill()
		{
			this.Type = PatternType.Solid;
		}

		/// <summary>
		/// Creates a new PatternFill instance that uses the specified color for the
		/// foreground of a solid fill.  This is the most common fill used in spreadsheets.
		/// </summary>
		/// <param name="color">
		/// The color to use when filling the interior of the cell.  Use
		/// SpreadsheetColor.FromTheme() to specify a color that matches a theme, or use
		/// SpreadsheetColor.FromArgb/FromHex to specify an explicit color value.
		/// </param>
		/// <returns>
		/// A new instance set up as described above.
		/// </returns>
		public static PatternFill NewForegroundSolidFill(SpreadsheetColor color)
		{
			PatternFill newFill;

			newFill = new PatternFill();
			newFill.ForegroundColor = color;

			return newFill;
		}

		/// <summary>
		/// Creates a new PatternFill instance that uses the specified color for the 
		/// background of a solid fill.
		/// </summary>
		/// <param name="color">
		/// The color to use when filling the interior of the cell.  Use
		/// SpreadsheetColor.FromTheme() to specify a color that matches a theme, or use
		/// SpreadsheetColor.FromArgb/FromHex to specify an explicit color value.
		/// </param>
		/// <returns>
		/// A new instance set up as described above.
		/// </returns>
		public static PatternFill NewBackgroundSolidFill(SpreadsheetColor color)
		{
			PatternFill newFill;

			newFill = new PatternFill();
			newFill.BackgroundColor = color;

			return newFill;
		}

		/// <summary>
		/// Creates a new PatternFill instance that uses the specified color for the
		/// foreground of a solid fill.  This is the most common fill used in spreadsheets.
		/// </summary>
		/// <param name="color">
		/// The color to use when filling the interior of the cell.  Use
		/// SpreadsheetColor.FromTheme() to specify a color that matches a theme, or use
		/// SpreadsheetColor.FromArgb/FromHex to specify an explicit color value.
		/// </param>
		[Obsolete("This constructor is obsolete, use the PatternFill() default constructor with the ForegroundColor property instead, or use NewForegroundSolidFill/NewBackgroundSolidFill")]
        public PatternFill(SpreadsheetColor color)
        {
			this.Type = PatternType.Solid;
			this.ForegroundColor = color;
        }

		/// <summary>
		/// Reads a color, which could be either "fgColor" or "bgColor" for a pattern fill.
		/// </summary>
		internal static SpreadsheetColor ReadOptionalColor(
			Workbook workbook,
			string name,
			ReadContext context
			)
        {
			// A different element name or an absent colour gives null, and GetHashCode, Equals and
			// WriteXmlCore all accept null.
			if (context.ReaderLocalName == name)
			{
				return SpreadsheetColor.ReadColor(name, context);
			}

			return null;
		}

		/// <summary>
		/// Gets the relevant color to return for the GetColor method.  
		/// </summary>
		/// <returns>
		/// Returns the ForegroundColor if it's not null.  Otherwise returns BackgroundColor.
		/// </returns>
		internal SpreadsheetColor GetColor()
		{
			// first attempt to return the fg color
			if (this.ForegroundColor != null)
			{
				return this.ForegroundColor;
			}

			// if there's no fg color, return the bg color instead
			return this.BackgroundColor;
        }

		/// <summary>
		/// Gets or sets the foreground color for the Pattern fill.
		/// </summary>
		public SpreadsheetColor ForegroundColor
		{
			get { return this._fgColor; }
			set { this._fgColor = value; }
		}

		/// <summary>
		/// Gets or sets the background color for the Pattern fill
		/// </summary>
		public SpreadsheetColor BackgroundColor
		{
			get { return this._bgColor; }
			set { this._bgColor = value; }
		}

		/// <summary>
		/// Hash function
        /// </summary>
        public override int GetHashCode()
        {
			// The colour hashes are added, so a null colour adds nothing. Swapping the foreground
			// and background colours gives the same hash even though Equals returns false.
			int hashCode = this.Type.GetHashCode();
			
			if (this.ForegroundColor != null)
			{
				hashCode += this.ForegroundColor.GetHashCode();
			}

			if (this.BackgroundColor != null)
			{
				hashCode += this.BackgroundColor.GetHashCode();
			}

			return hashCode;
        }

        /// <summary>
        /// Returns true if this fill is equal to the fill specified.
        /// </summary>
        public override bool Equals(Fill fill)
        {
            PatternFill patternFill;

			patternFill = fill as PatternFill;
			if (null == patternFill)
			{
				return false;
			}

			// object.Equals counts two null colours as equal, so two fills with no colours and the
			// same type are equal.
			return patternFill.Type == this.Type
				&& object.Equals(this.ForegroundColor, patternFill.ForegroundColor)
				&& object.Equals(this.BackgroundColor, patternFill.BackgroundColor);
		}

		internal override Fill Clone()
		{
			PatternFill fill;

			fill = new PatternFill();
			fill.BackgroundColor = this.BackgroundColor;
			fill.ForegroundColor = this.ForegroundColor;
			fill.Type = this.Type;

			return fill;
        }

        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
		{
			using (ReadContext fillContext = context.Read("patternFill"))
			{
				// With no patternType attribute the type starts as None, not the constructor's
				// Solid.
				this.Type = fillContext.GetOptionalEnum("patternType", PatternType.None);

				// grab the workbook from the parent context
				Workbook workbook = fillContext.GetData<Workbook>();

				// read in fg/bg colors
				this.ForegroundColor = ReadOptionalColor(
					workbook,
					"fgColor",
					fillContext
					);

				// ReadOptionalColor reads only when the reader is on the named element. fgColor is
				// therefore tried before bgColor, the same order WriteXmlCore writes them in.
				this.BackgroundColor = ReadOptionalColor(
					workbook,
					"bgColor",
					fillContext
					);

				// A missing patternType reads as None. Together with a bgColor it is taken as a
				// solid fill of that colour, which is what WriteXmlCore produces for a
				// background-only fill.
				if (this.Type == PatternType.None && this.BackgroundColor != null)
				{
					// no pattern with a background color is treated as a solid fill of that color
					this.Type = PatternType.Solid;
					
					if (this.ForegroundColor == null)
					{
						// The background colour is copied into the foreground only when no fgColor
						// was read, so an explicit fgColor is kept.
						this.ForegroundColor = this.BackgroundColor;
					}
				}
			}
        }

        internal override void WriteXmlCore(WriteContext context)
		{
			// patternFill is written inside its own fill element, and both are closed when the
			// using blocks end.
			using (var contents = context.Write("fill"))
			using (var contents2 = contents.Write("patternFill"))
            {
				// patternType is left out only when the fill has a background colour and no
				// foreground colour. On reading, the missing attribute becomes None, and the
				// None-with-background rule turns it back into Solid, so NewBackgroundSolidFill
				// reads back as Solid with both colours set to that background colour.
				if (this.BackgroundColor == null || this.ForegroundColor != null)
				{
					contents2.SetEnum("patternType", this.Type);
				}

				if (this.ForegroundColor != null)
				{
					this.ForegroundColor.WriteXmlAs("fgColor", contents2);
				}

				if (this.BackgroundColor != null)
				{
					this.BackgroundColor.WriteXmlAs("bgColor", contents2);
				}
			}
        }
    }
}
