using System.ComponentModel;
using Office.Drawing;
using Office.Core.Serialization;
using System.Collections.Generic;

namespace Office.Chart
{
	/// <summary>
	/// Defines a data point.
	/// </summary>
	public class DataPoint : IOfficeXmlSerializable, INotifyPropertyChanged, IShape, IMarkerOwner
	{
		bool _bubble3D;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DataPoint"/> is bubble3D.
		/// </summary>
		/// <value><c>true</c> if bubble3D; otherwise, <c>false</c>.</value>
		public bool Bubble3D { get { return this._bubble3D; } set { this._bubble3D = value; notifyPropertyChanged("Bubble3D"); } }

		uint _explosion;
		/// <summary>
		/// Gets or sets the explosion.
		/// </summary>
		/// <value>The explosion.</value>
		public uint Explosion { get { return this._explosion; } set { this._explosion = value; notifyPropertyChanged("Explosion"); } }

		List<ExtensionElement> _extLst;
		int _idx;

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>The index.</value>
		public int Index
		{
			get
			{
				return _idx;
			}
			// Index is set only by the constructor or by reading; the change raises no
			// notification.
			private set
			{
				_idx = value;
			}
		}

		bool _invertIfNegative;
		/// <summary>
		/// Gets or sets a value indicating whether this point should be inverted if
		/// its value is negative.
		/// </summary>
		/// <value>
		/// <c>true</c> if this point should be inverted; otherwise, <c>false</c>.
		/// </value>
		public bool InvertIfNegative { get { return this._invertIfNegative; } set { this._invertIfNegative = value; notifyPropertyChanged("InvertIfNegative"); } }

		Marker _marker;
		/// <summary>
		/// Gets or sets the marker.
		/// </summary>
		/// <value>The marker.</value>
		public Marker Marker
		{
			get
			{
				return this._marker;
			}
			set
			{
				this._marker = value; notifyPropertyChanged("Marker");
			}
		}

		PictureOptions _pictureOptions;
		/// <summary>
		/// Gets or sets the picture options.
		/// </summary>
		/// <value>The picture options.</value>
		public PictureOptions PictureOptions { get { return this._pictureOptions; } set { this._pictureOptions = value; notifyPropertyChanged("PictureOptions"); } }
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPoint"/> class.
		/// </summary>
		public DataPoint() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPoint"/> class.
		/// </summary>
		/// <param name="index">The index.</param>
		public DataPoint(int index) { this.Index = index; }

		/// <summary>
		/// Gets or sets the shape properties.
		/// </summary>
		/// <value>The shape properties.</value>
		public ShapeProperties ShapeProperties
		{
			get
			{
				return this._spPr;
			}
			set
			{
				this._spPr = value;
				notifyPropertyChanged("ShapeProperties");
			}
		}

		ShapeProperties _spPr;
		/// <summary>
		/// There is no setter, so only ReadXml fills this list; points created in code leave it
		/// null.
		/// </summary>
		internal List<ExtensionElement> Extensions
		{
			get
			{
				return this._extLst;
			}
		}

		#region ISerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("dPt"))
			{
				// Several values here are assigned to fields and raise no notifications. Marker,
				// Bubble3D and ShapeProperties go through their properties and do notify.
				_idx = c.ReadElementUIntegerAttributeAsInteger("idx", "val");
				_invertIfNegative = c.ReadOptionalElementBooleanAttribute("invertIfNegative", "val", false, true);
				this.Marker = c.ReadOptionalElement<Marker>("marker");
				this.Bubble3D = c.ReadOptionalElementBooleanAttribute("bubble3D", "val", false, true);
				// A missing explosion reads as 0, and WriteXml omits the element at 0, so 0
				// round-trips as absent.
				this._explosion = c.ReadOptionalElementUIntegerAttribute("explosion", "val", 0);
				this.ShapeProperties = c.ReadOptionalElement<ShapeProperties>("spPr");
				this._pictureOptions = c.ReadOptionalElement<PictureOptions>("pictureOptions");
				this._extLst = c.ReadOptionalListElement<ExtensionElement>("extLst", "ext");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			// The element name is fixed as dPt, unlike Surface, which takes its name from the
			// caller.
			using (WriteContext c = context.Write("dPt"))
			{
				// Keep this write order matched to the read order in ReadXml.
				c.WriteElementUIntegerAttributeAsInteger("idx", "val", _idx);
				c.WriteOptionalElementBooleanAttribute("invertIfNegative", this._invertIfNegative);
				c.WriteOptionalElement(this.Marker);
				c.WriteOptionalElementBooleanAttribute("bubble3D", this.Bubble3D);
				c.WriteOptionalElementUIntegerAttribute("explosion", "val", this._explosion, 0);
				c.WriteOptionalElement(this.ShapeProperties);
				c.WriteOptionalElement(this._pictureOptions);
				// Null when the point was built in code, empty when nothing was read for extLst;
				// nothing is written then.
				if (this.Extensions != null && this.Extensions.Count != 0)
				{
					using (WriteContext ec = c.Write("extLst"))
					{
						foreach (ExtensionElement e in Extensions)
						{
							ec.WriteElement(e);
						}
					}
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		void notifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (null != handler)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
