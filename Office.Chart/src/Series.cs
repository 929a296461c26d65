using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
	/// <summary>
	/// The base for all series types.
	/// </summary>
	public abstract class Series : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
	{
		#region ISerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context) { this.ReadXmlCore(context); }

		void IOfficeXmlSerializable.WriteXml(WriteContext context) { this.WriteXmlCore(context); }

		#endregion

		/// <summary>
		/// When overridden, reads the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal abstract void ReadXmlCore(ReadContext context);

		/// <summary>
		/// When overridden, writes the XML.
		/// </summary>
		/// <param name="context">The context.</param>
		internal abstract void WriteXmlCore(WriteContext context);

		ExtensionElement _extLst;
		/// <summary>
		/// Gets or sets the extension.
		/// </summary>
		public ExtensionElement Extension { get { return this._extLst; } set { this._extLst = value; NotifyPropertyChanged("Extension"); } }

		int _index;
		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		public int Index { get { return this._index; } set { this._index = value; NotifyPropertyChanged("Index"); } }

		int _order;
		/// <summary>
		/// Gets or sets the order.
		/// </summary>
		public int Order { get { return this._order; } set { this._order = value; NotifyPropertyChanged("Order"); } }

		ShapeProperties _spPr;
		/// <summary>
		/// Gets or sets the shape properties.
		/// </summary>
		/// <value>The shape properties.</value>
		public ShapeProperties ShapeProperties
		{
			get
			{
				// Created on first access, so the getter never returns null, even after null is
				// assigned. As a result WriteXmlBase always writes an spPr element.
				if (this._spPr == null) { this._spPr = new ShapeProperties(); }
				return this._spPr;
			}
			set { this._spPr = value; this.NotifyPropertyChanged("ShapeProperties"); }
		}

		SeriesText _tx;
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public SeriesText Text
		{
			// With no text set, a new default name is built on each get and is never stored: the
			// string table's series name followed by Index + 1 (Index 2 gives that name with 3
			// appended). Assigning null brings this default back.
			get { if (this._tx == null) { return new SeriesText(Chart.Internals.StringTable.Series + (this.Index + 1)); } return this._tx; }
			set { this._tx = value; this.NotifyPropertyChanged("Text"); }
		}

		internal void WriteOptionalNumericDataSource(string name, IOfficeXmlSerializable ds, WriteContext context)
		{
			// A null data source writes nothing. WriteNumericDataSource, by contrast, always
			// writes the wrapper element named by the caller.
			if (ds == null) { return; }
			WriteNumericDataSource(name, ds, context);
		}

		internal static void WriteNumericDataSource(string name, IOfficeXmlSerializable ds, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				c.WriteElement(ds);
			}
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="c">The context.</param>
		protected void ReadXmlBase(ReadContext c)
		{
			// Read in the same order WriteXmlBase writes. Derived types read their own elements
			// after these.
			this.Index = c.ReadElementIntegerAttribute("idx", "val");
			this.Order = c.ReadElementIntegerAttribute("order", "val");
			// If tx is absent, this assigns null, so Text falls back to the generated default
			// name.
			this.Text = c.ReadOptionalElement<SeriesText>("tx");
			this.ShapeProperties = c.ReadOptionalElement<ShapeProperties>("spPr");
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="c">The context.</param>
		protected void WriteXmlBase(WriteContext c)
		{
			c.WriteElementIntegerAttribute("idx", "val", this.Index);
			c.WriteElementIntegerAttribute("order", "val", this.Order);
			// The Text getter never returns null, so a tx element is always written, including a
			// generated one.
			c.WriteOptionalElement(this.Text);
			c.WriteOptionalElement(this.ShapeProperties);
		}

		internal void NotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler h = this.PropertyChanged;
			if (h != null) { h(this, new PropertyChangedEventArgs(propertyName)); }
		}
	}
}
