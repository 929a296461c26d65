/*
 * Holds DrawingML paragraph properties: margins, indent, level, alignment, spacing, bullet colour,
 * size, font and kind, tab stops and default run properties, serialized under an element name the
 * caller supplies. Reading takes the attributes, then tests the reader's current element name for
 * each optional child in a fixed sequence that writing repeats. Bullet colour and bullet font each
 * pair an explicit value with a follow-text flag. GetAllSetters turns the alignment into WPF
 * setters.
 */
namespace Office.Drawing {
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.Windows;
	using System.Windows.Documents;
	using System.Windows.Media;

	using Office.Core.Serialization;
	using Office.Drawing.Internals;
    using System.Collections.ObjectModel;

	public class TextParagraphProperties : IOfficeXmlSerializableAs {
        /// <summary>
        /// Never null: the collection is created with the object, and a read of tabLst clears and
        /// refills it instead of replacing it.
        /// </summary>
        public ObservableCollection<TextTabStop> TabStops {
            get { return this.tabLst; }
        }

        public int? LeftMargin {
			get { return this.marL; }
			set { this.marL = value; }
		}
		public int? RightMargin {
			get { return this.marR; }
			set { this.marR = value; }
		}
		public TextAlignType? Alignment {
			get { return this.algn; }
			set { this.algn = value; }
		}
		/// <summary>
		/// Unlike the margins, Indent is not nullable; a missing indent attribute reads as 0.
		/// </summary>
		public int Indent {
			get { return this.indent; }
			set { this.indent = value; }
		}
		public int? Level {
			get { return this.lvl; }
			set { this.lvl = value; }
		}
		public TextCharacterProperties DpfRPr {
			get { return this.defRPr; }
			set { this.defRPr = value; }
		}
		public TextBullet TextBullet {
			get { return this.textBullet; }
			set { this.textBullet = value; }
		}
		public TextSpacing LineSpacing {
			get { return this.lnSpc; }
			set { this.lnSpc = value; }
		}
		public TextSpacing SpacingBefore {
			get { return this.spcBef; }
			set { this.spcBef = value; }
		}
		public TextSpacing SpacingAfter {
			get { return this.spcAft; }
			set { this.spcAft = value; }
		}
		public TextBulletSize BulletSize {
			get { return this.bulletSize; }
			set { this.bulletSize = value; }
		}

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context) {
			using (var c = context.Read(name)) {
				// attributes
				this.LeftMargin = c.GetOptionalInteger("marL");
				this.RightMargin = c.GetOptionalInteger("marR");
				this.Indent = c.GetOptionalInteger("indent", 0);
				this.Level = c.GetOptionalInteger("lvl");

				this.Alignment = c.GetOptionalEnum<TextAlignType>("algn");

				// Spacing children are read in the order lnSpc, spcBef, spcAft, matching the order
				// WriteXmlAs emits them.
				this.lnSpc = TextSpacing.ReadSpacing("lnSpc", c);
				this.SpacingBefore = TextSpacing.ReadSpacing("spcBef", c);
				this.SpacingAfter = TextSpacing.ReadSpacing("spcAft", c);

			    // buClrTx and buClr are alternatives: the empty buClrTx sets the follow-text flag,
			    // which also clears any colour, while otherwise an optional buClr is read.
			    if (c.ReaderLocalName == "buClrTx")
			    {
			        using (c.Read("buClrTx"))
			        {
			            this.BulletColorFollowsText = true;
			        }
			    }
			    else
			    {
			        this.BulletColor = ColorBase.ReadOptionalColorAs("buClr", c);
			    }

                TextBulletSize = Office.Drawing.TextBulletSize.ReadTextBulletSize(c);


                // Same choice for the bullet font: buFontTx marks the font as following the text,
                // otherwise an optional buFont is read.
                if (c.ReaderLocalName == "buFontTx")
			    {
			        using (c.Read("buFontTx"))
			        {
			            this.BulletFontFollowsText = true;
			        }
			    }
			    else
			    {
			        this.BulletFont = c.ReadOptionalElementAs<TextFont>("buFont");
			    }

                this.TextBullet = Office.Drawing.TextBullet.ReadBullet(c);

                if (c.ReaderLocalName == "tabLst") {
                    using(var ct=context.Read("tabLst")) {
                        this.TabStops.Clear();

                        // Reads tab children one by one and stops at the first element not named
                        // tab.
                        while (ct.ReaderLocalName == "tab") {
                            this.TabStops.Add(ct.ReadElement<TextTabStop>());
                        }
                    }
                }
				this.DpfRPr = c.ReadOptionalElementAs<TextCharacterProperties>("defRPr");

				c.WarnIf("ext");
			}
		}

        public TextBulletSize TextBulletSize { get; set; }

        /// <summary>
        /// Assigning a non-null colour clears BulletColorFollowsText; assigning null leaves the
        /// flag as it is.
        /// </summary>
        public ColorBase BulletColor
	    {
            get { return _buClr; }
            set
            {
                _buClr = value;
                if (value != null)
                    this.BulletColorFollowsText = false;
            }
	    }

        /// <summary>
        /// Setting true discards any explicit bullet colour; setting false keeps it.
        /// </summary>
        public bool BulletColorFollowsText
        {
            get { return _buClrTx; }
            set
            {
                _buClrTx = value;
                if (value)
                    _buClr = null;
            }
	    }

        /// <summary>
        /// A non-null font clears the follow-text flag, and setting BulletFontFollowsText true
        /// drops the font.
        /// </summary>
        public TextFont BulletFont
        {
            get { return _bulletFont; }
            set
            {
                _bulletFont = value;
                if (value != null)
                    _buFontTx = false;
            }
	    }

        public bool BulletFontFollowsText
        {
            get { return _buFontTx; }
            set
            {
                _buFontTx = value;
                if (value)
                    _bulletFont = null;
            }
	    }

		/// <summary>
		/// Writes attributes and children in the same order the read consumes them.
		/// </summary>
		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context) {
			using (WriteContext c = context.Write(name)) {
				c.SetOptionalInteger("marL", this.LeftMargin);
				c.SetOptionalInteger("marR", this.RightMargin);
				c.SetOptionalInteger("indent", this.Indent, 0);
				c.SetOptionalInteger("lvl", this.Level);

				c.SetOptionalEnum("algn", this.Alignment);

				c.WriteOptionalElementAs(this.lnSpc, "lnSpc");
				c.WriteOptionalElementAs(this.SpacingBefore, "spcBef");
				c.WriteOptionalElementAs(this.SpacingAfter, "spcAft");

			    // The follow-text flag wins: an empty buClrTx is written and buClr is skipped;
			    // with neither set, nothing is written for the bullet colour.
			    if (this.BulletColorFollowsText)
			    {
			        using (c.Write("buClrTx"))
			        {
			        }
			    }
			    else if (this.BulletColor != null)
			        this.BulletColor.WriteXmlAs(c, "buClr");

                c.WriteOptionalElement(this.TextBulletSize);

			    if (BulletFontFollowsText)
			    {
			        using (c.Write("buFontTx"))
			        {
			        }
			    }
                else
				    c.WriteOptionalElementAs(this.BulletFont, "buFont");

				c.WriteOptionalElement(this.TextBullet);

                // tabLst is written only for a non-empty list, so an empty list and an absent
                // tabLst both read back as no tab stops.
                if (this.TabStops != null && this.TabStops.Count > 0) {
                    using(WriteContext wc = c.Write("tabLst")) {
                        foreach(TextTabStop ts in this.TabStops) {
                            wc.WriteElement(ts);
                        }
                    }
                }
				c.WriteOptionalElementAs(this.DpfRPr, "defRPr");

				c.WarnIf("ext");
			}
		}

		#endregion

		/// <summary>
		/// Returns null and reads nothing when the current element is not the named one, which lets
		/// callers probe optional paragraph properties.
		/// </summary>
		internal static TextParagraphProperties ReadTextParagraphProperties(string name, ReadContext c) {
			if (c.ReaderLocalName == name) {
				return c.ReadElementAs<TextParagraphProperties>(name);
			} else {
				return null;
			}
		}

		private ObservableCollection<TextTabStop> tabLst = new ObservableCollection<TextTabStop>();

		TextSpacing lnSpc;
	    private TextBulletSize bulletSize;

		/// <summary>
		/// Yields at most one setter for Block.TextAlignment and none when Alignment is null; Left,
		/// Right and Center map directly and every other alignment type becomes Justify.
		/// </summary>
		internal IEnumerable<Setter> GetAllSetters() {
			if (this.Alignment != null) {
				switch (this.Alignment.Value) {
					case TextAlignType.Left:
						yield return new Setter(Block.TextAlignmentProperty, TextAlignment.Left); break;
					case TextAlignType.Right:
						yield return new Setter(Block.TextAlignmentProperty, TextAlignment.Right); break;
					case TextAlignType.Center:
						yield return new Setter(Block.TextAlignmentProperty, TextAlignment.Center); break;
					default:
						yield return new Setter(Block.TextAlignmentProperty, TextAlignment.Justify); break;
				}
			}
		}	

		bool _buClrTx;
		ColorBase _buClr;
		bool _buFontTx;
		TextFont _bulletFont;
		System.Nullable<TextAlignType> algn;
		TextCharacterProperties defRPr;
		int indent;
		System.Nullable<int> lvl;
		System.Nullable<int> marL;
		System.Nullable<int> marR;
		TextSpacing spcAft;
		TextSpacing spcBef;
		TextBullet textBullet;
	}
}
