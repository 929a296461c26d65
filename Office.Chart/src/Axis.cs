using System;
using System.ComponentModel;
using System.Diagnostics;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
	/// <summary>
	/// The basis for all axis types.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}")]
	public abstract class Axis : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
	{
		#region ISerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context) { this.ReadXmlCore(context); }

		void IOfficeXmlSerializable.WriteXml(WriteContext context) { this.WriteXmlCore(context); }

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Axis"/> class.
		/// </summary>
		protected Axis()
		{
			// The id is random per instance and is replaced by the axId value when the axis is
			// read from XML. Other axes refer to this axis through this id in crossAx.
			this.Id = (uint)Math.Abs(Guid.NewGuid().GetHashCode());
			// The constructor always sets Scaling, but the Scaling setter and ReadXmlBase can
			// still leave it null. That is why Orientation, Minimum and Maximum check for null.
			this.Scaling = new Scaling();
		}

		/// <summary>
		/// Gets or sets the major grid lines.
		/// </summary>
		/// <value>The major gridlines.</value>
		public ChartLines MajorGridLines
		{
			get { return this._majorGridlines; }
			set { this._majorGridlines = value; this.NotifyPropertyChanged("MajorGridLines"); }
		}
		/// <summary>
		/// Major grid lines start as an empty object, while minor grid lines start null.
		/// </summary>
		ChartLines _majorGridlines = new ChartLines();

		/// <summary>
		/// Gets or sets the minor grid lines.
		/// </summary>
		/// <value>The minor grid lines.</value>
		public ChartLines MinorGridLines
		{
			get { return this._minorGridLines; }
			set { this._minorGridLines = value; this.NotifyPropertyChanged("MinorGridLines"); }
		}
		ChartLines _minorGridLines;

		/// <summary>
		/// Gets or sets the cross axis.
		/// </summary>
		/// <value>The cross axis.</value>
		public Axis CrossAxis { get; set; }

		/// <summary>
		/// Gets or sets how this axis crosses the cross axis.
		/// </summary>
		/// <value>The crosses.</value>
		public Crosses? Crosses
		{
			get { return this._crosses; }
			set { this._crosses = value; this.NotifyPropertyChanged("Crosses"); }
		}
		/// <summary>
		/// Defaults to AutoZero. A null Crosses means CrossesAt governs where this axis crosses;
		/// WriteXmlBase depends on that.
		/// </summary>
		Crosses? _crosses = Chart.Crosses.AutoZero;

		/// <summary>
		/// Gets or sets the crosses at point.
		/// </summary>
		/// <value>The crosses at.</value>
		public double? CrossesAt { get; set; }

		/// <summary>
		/// Gets or sets the extension.
		/// </summary>
		public ExtensionElement Extension { get; set; }

		/// <summary>
		/// Gets the style.
		/// </summary>
		public System.Windows.Style Style
		{
			get
			{
				// Returns null if there are no text properties, no paragraphs, or no properties on
				// the first paragraph. Only the first paragraph's run properties supply the style.
				if (this.TextProperties == null)
				{
					return null;
				}
				if (this.TextProperties.Paragraphs.Count == 0)
				{
					return null;
				}
				TextParagraphProperties paragraphProperties = this.TextProperties.Paragraphs[0].TextParagraphProperties;
				if (paragraphProperties == null)
				{
					return null;
				}
				return paragraphProperties.DpfRPr.Style;
			}
		}

		/// <summary>
		/// Gets or sets the text properties.
		/// </summary>
		public TextBody TextProperties
		{
			get { return this._textBody; }
			set { this._textBody = value; NotifyPropertyChanged("TextProperties"); }
		}
		TextBody _textBody;

		/// <summary>
		/// Gets or sets the shape properties.
		/// </summary>
		/// <value>The shape properties.</value>
		public ShapeProperties ShapeProperties
		{
			get { return this._shapeProperties; }
			set { this._shapeProperties = value; this.NotifyPropertyChanged("ShapeProperties"); }
		}
		ShapeProperties _shapeProperties;

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		/// <value>The id.</value>
		internal uint Id { get; set; }

		#region Axis Options
		/// <summary>
		/// Gets or sets the scaling.
		/// </summary>
		/// <value>The scaling.</value>
		public Scaling Scaling
		{
			get
			{
				return this._scaling;
			}
			set
			{
				this._scaling = value;
				this.NotifyPropertyChanged("Scaling");
				// Minimum, Maximum and Orientation all read through the scaling object, so
				// replacing it changes them too and bound views must refresh.
				this.NotifyPropertyChanged("Minimum");
				this.NotifyPropertyChanged("Maximum");
				this.NotifyPropertyChanged("Orientation");
			}
		}
		Scaling _scaling;

		/// <summary>
		/// Gets or sets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		public AxisOrientation Orientation
		{
			get
			{
				if (this._scaling != null)
				{
					return this._scaling.Orientation;
				}
				// With no scaling, the axis reports minimum-to-maximum orientation.
				return AxisOrientation.MinimumToMaximum;
			}
			set
			{
				if (this._scaling == null)
				{
					// This assigns the field rather than the property, so creating the scaling
					// here raises only the Orientation notification, not Scaling.
					this._scaling = new Scaling();
				}
				this._scaling.Orientation = value;
				this.NotifyPropertyChanged("Orientation");
			}
		}

		/// <summary>
		/// Gets or sets the maximum.
		/// </summary>
		/// <value>The maximum.</value>
		public double? Maximum
		{
			get
			{
				if (this._scaling == null)
				{
					return null;
				}
				return this._scaling.Maximum;
			}
			set
			{
				if (this._scaling == null)
				{
					// Going through the property raises the Scaling, Minimum, Maximum and
					// Orientation notifications. Once a scaling exists, changing Maximum on it
					// raises no notification from this class.
					this.Scaling = new Scaling();
				}
				this.Scaling.Maximum = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum.
		/// </summary>
		/// <value>The minimum.</value>
		public double? Minimum
		{
			get
			{
				if (this._scaling == null)
				{
					return null;
				}
				return this._scaling.Minimum;
			}
			set
			{
				if (this._scaling == null)
				{
					// Goes through the property for the same notifications as in Maximum.
					this.Scaling = new Scaling();
				}
				this.Scaling.Minimum = value;
			}
		}

		/// <summary>
		/// Gets or sets the delete.
		/// </summary>
		/// <value>The delete.</value>
		public bool? Delete
		{
			get { return this._delete; }
			set
			{
				this._delete = value;
				this.NotifyPropertyChanged("Delete");
				// IsVisible is derived from Delete, so it is notified here as well.
				this.NotifyPropertyChanged("IsVisible");
			}
		}
		bool? _delete;

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsVisible
		{
			get
			{
				// An absent delete element counts as visible; only Delete == true hides the axis.
				if (!this._delete.HasValue)
				{
					return true;
				}
				return !this._delete.Value;
			}
		}


		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public AxisPosition Position
		{
			get { return this._axisPosition; }
			set { this._axisPosition = value; this.NotifyPropertyChanged("Position"); }
		}
		AxisPosition _axisPosition;

		/// <summary>
		/// Gets or sets the tick label position.
		/// </summary>
		/// <value>The tick label position.</value>
		public TickLabelPosition TickLabelPosition
		{
			get { return this._tickLabelPosition; }
			set { this._tickLabelPosition = value; this.NotifyPropertyChanged("TickLabelPosition"); }
		}
		TickLabelPosition _tickLabelPosition;

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public Title Title
		{
			get { return this._title; }
			set { this._title = value; this.NotifyPropertyChanged("Title"); }
		}
		private Title _title;

		/// <summary>
		/// Gets or sets the major tick mark.
		/// </summary>
		/// <value>The major tick mark.</value>
		public TickMark MajorTickMark
		{
			get { return this._majorTickMark; }
			set { this._majorTickMark = value; this.NotifyPropertyChanged("MajorTickMark"); }
		}
		private TickMark _majorTickMark;

		/// <summary>
		/// Gets or sets the minor tick mark.
		/// </summary>
		/// <value>The minor tick mark.</value>
		public TickMark MinorTickMark
		{
			get { return this._minorTickMark; }
			set { this._minorTickMark = value; this.NotifyPropertyChanged("MinorTickMark"); }
		}
		private TickMark _minorTickMark;

		/// <summary>
		/// Gets or sets the numeric format.
		/// </summary>
		/// <value>The numeric format.</value>
		public NumericFormat NumericFormat
		{
			get { return this._numericFormat; }
			// Format is read through NumericFormat, so both names are notified.
			set { this._numericFormat = value; this.NotifyPropertyChanged("NumericFormat"); this.NotifyPropertyChanged("Format"); }
		}
		private NumericFormat _numericFormat;

		/// <summary>
		/// Gets the format.
		/// </summary>
		/// <value>The format.</value>
		public Office.Core.Format Format
		{
			get
			{
				if (this._numericFormat == null)
				{
					return null;
				}
				return this._numericFormat.Format;
			}
		}
		#endregion

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// When overridden, reads the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal abstract void ReadXmlCore(ReadContext context);

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal void ReadXmlBase(ReadContext context)
		{
			// The reader only moves forward, so these reads follow the element order of the axis;
			// WriteXmlBase writes in the same order. Derived types read their own elements in
			// ReadXmlCore.
			this.Id = context.ReadElementUIntegerAttribute("axId", "val");
			this.Scaling = context.ReadElement<Scaling>();
			this.Delete = context.ReadOptionalElementBooleanAttribute("delete");
			this.Position = context.ReadElementEnumAttribute<AxisPosition>("axPos", "val");
			this.MajorGridLines = context.ReadOptionalElementAs<ChartLines>("majorGridlines");
			this.MinorGridLines = context.ReadOptionalElementAs<ChartLines>("minorGridlines");
			this.Title = context.ReadOptionalElement<Title>("title");
			this.NumericFormat = context.ReadOptionalElement<NumericFormat>("numFmt");
			this.MajorTickMark = context.ReadOptionalElementEnumAttribute<TickMark>("majorTickMark", "val", TickMark.None, TickMark.Cross);
			this.MinorTickMark = context.ReadOptionalElementEnumAttribute<TickMark>("minorTickMark", "val", TickMark.None, TickMark.Cross);
			this.TickLabelPosition = context.ReadOptionalElementEnumAttribute<TickLabelPosition>("tickLblPos", "val", TickLabelPosition.NextTo, TickLabelPosition.NextTo);
			this.ShapeProperties = context.ReadOptionalElement<ShapeProperties>("spPr");
			this.TextProperties = context.ReadOptionalElementAs<TextBody>("txPr");
			AxisResolver resolver = ReadContextData.GetAxisResolver(context);
			// The cross axis may not have been read yet, so the resolver queues this assignment
			// keyed by the crossAx id and runs it once an axis with that id is known.
			resolver.AddAction(context.ReadElementUIntegerAttribute("crossAx"), (Axis axis) => { this.CrossAxis = axis; });
			// At most one of crosses or crossesAt is present. If neither is, _crosses keeps its
			// current value. Assigning the field raises no notification.
			if (context.ReaderLocalName == "crosses")
			{
				this._crosses = context.ReadElementEnumAttribute<Crosses>("crosses", "val");
			}
			else if (context.ReaderLocalName == "crossesAt")
			{
				// Clearing Crosses marks CrossesAt as the crossing rule for writing.
				this._crosses = null;
				this.CrossesAt = context.ReadElementDoubleAttribute("crossesAt", "val");
			}
		}

		/// <summary>
		/// When overridden, writes the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal abstract void WriteXmlCore(WriteContext context);

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal void WriteXmlBase(WriteContext context)
		{
			// Keep this order in step with ReadXmlBase.
			context.WriteElementUIntegerAttribute("axId", "val", this.Id);
			context.WriteOptionalElement(this.Scaling);
			if (this.Delete != null)
			{
				context.WriteOptionalElementBooleanAttribute("delete", this.Delete.Value);
			}
			context.WriteElementEnumAttribute<AxisPosition>("axPos", "val", this.Position);
			context.WriteOptionalElementAs(this.MajorGridLines, "majorGridlines");
			context.WriteOptionalElementAs(this.MinorGridLines, "minorGridlines");
			context.WriteOptionalElement(this.Title);
			context.WriteOptionalElement(this.NumericFormat);
			context.WriteOptionalElementEnumAttribute<TickMark>("majorTickMark", "val", this.MajorTickMark, TickMark.None, TickMark.Cross);
			context.WriteOptionalElementEnumAttribute<TickMark>("minorTickMark", "val", this.MinorTickMark, TickMark.None, TickMark.Cross);
			context.WriteOptionalElementEnumAttribute<TickLabelPosition>("tickLblPos", "val", this.TickLabelPosition, TickLabelPosition.NextTo, TickLabelPosition.NextTo);
			context.WriteOptionalElement(this.ShapeProperties);
			context.WriteOptionalElementAs(this.TextProperties, "txPr");
			if (this.CrossAxis != null)
			{
				// The reference is written by id only, so it resolves on reading only if the cross
				// axis is written with the same Id in the same chart.
				context.WriteElementUIntegerAttribute("crossAx", "val", this.CrossAxis.Id);
			}
			// Precondition: when Crosses is null, CrossesAt must have a value, or .Value throws
			// InvalidOperationException.
			if (this.Crosses != null)
			{
				context.WriteElementEnumAttribute<Crosses>("crosses", this.Crosses.Value);
			}
			else
			{
				context.WriteElementDoubleAttribute("crossesAt", "val", this.CrossesAt.Value);
			}
		}

		/// <summary>
		/// Notifies the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void NotifyPropertyChanged(string propertyName)
		{
			// Copying to a local means a handler removed between the null check and the call
			// cannot cause a null invocation.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
