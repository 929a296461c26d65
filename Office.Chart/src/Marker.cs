using System;
using System.ComponentModel;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
	/// <summary>
	/// Represents a data marker of a series in a <see cref="Chart"/>.
	/// </summary>
	public class Marker : IOfficeXmlSerializable, IShape, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// New markers start at DefaultSize (7) until a value is assigned or read from a file.
		/// </summary>
		int _size = DefaultSize;
		ShapeProperties spPr;
		MarkerStyle? symbol;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets or sets the kind of marker to use.
		/// </summary>
		public MarkerStyle? Symbol
		{
			get { return symbol; }
			set
			{
				symbol = value;
				notifyPropertyChanged("Symbol");
			}
		}

		/// <summary>
		/// Gets or sets the size of the marker.
		/// </summary>
		public int Size
		{
			get { return _size; }
			set
			{
				// Zero is accepted; only negative sizes are rejected.
				if (value < 0)
				{
					throw new ArgumentException("value");
				}
				_size = value;
				notifyPropertyChanged("Size");
			}
		}

		/// <summary>
		/// Gets or sets the visual shape properties that are
		/// applied to the <c>Marker</c>.
		/// </summary>
		public ShapeProperties ShapeProperties
		{
			get { return spPr; }
			set
			{
				spPr = value;
				notifyPropertyChanged("ShapeProperties");
			}
		}

		#endregion Properties

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.Read("marker"))
			{
				// A missing symbol element leaves Symbol null, and a null Symbol writes no
				// element.
				Symbol = c.ReadOptionalElementEnumAttribute<MarkerStyle>("symbol");
				// A missing size element reads as 5, and the writer omits size when it equals 5,
				// so 5 round-trips through absence.
				_size = c.ReadOptionalElementIntegerAttribute("size", 5);
				spPr = c.ReadOptionalElement<ShapeProperties>("spPr");
				c.WarnIf("crtExt");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (var c = context.Write("marker"))
			{
				c.WriteOptionalElementEnumAttribute("symbol", Symbol);
				c.WriteOptionalElementIntegerAttribute("size", _size, 5);
				c.WriteOptionalElement(spPr);
				c.WarnIf("crtExt");
			}
		}

		#endregion

		/// <summary>
		/// Gets the default size of the marker.
		/// </summary>
		internal static int DefaultSize
		{
			get { return 7; }
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raises an event when a property in the <see cref="Marker"/> instance has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void notifyPropertyChanged(string propertyName)
		{
			var eventHandler = PropertyChanged;
			if (eventHandler != null)
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
