using System;
using System.ComponentModel;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
	/// <summary>
	/// Represents the trend line displayed on a series in a <see cref="Chart"/>.
	/// <para>
	/// See section "21.2.2.217 trendline (Trendline)".
	/// </para>
	/// </summary>
	public class TrendLine : IOfficeXmlSerializable, INotifyPropertyChanged, IShape
	{
		#region Fields

		internal const string xmlName = "trendline";

		ExtensionElement _extension;
		ShapeProperties _spPr;
		double _backward;
		bool _dispEq;
		bool _dispRSqr;
		double _forward;
		double _intercept;
		string _name;
		int? _order;
		int? _period;
		TrendlineLabel _trendlineLbl;
		TrendlineType _trendlineType;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the visual shape properties that are
		/// applied to the TrendLine within this chart.
		/// </summary>
		public ShapeProperties ShapeProperties
		{
			get { return _spPr; }
			// Each setter raises PropertyChanged on every assignment, even when the new value
			// equals the old one.
			set
			{
				_spPr = value;
				notifyPropertyChanged("ShapeProperties");
			}
		}

		/// <summary>
		/// Gets or sets the extension element of this <see cref="TrendLine"/>.
		/// </summary>
		public ExtensionElement Extension
		{
			get { return _extension; }
			set
			{
				_extension = value;
				notifyPropertyChanged("Extension");
			}
		}

		/// <summary>
		/// Gets or sets the name of the trendline.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				notifyPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Gets or sets the type of this <see cref="TrendLine"/>.
		/// </summary>
		public TrendlineType Type
		{
			get { return _trendlineType; }
			set
			{
				_trendlineType = value;
				notifyPropertyChanged("Type");
			}
		}

		/// <summary>
		/// Gets or sets the order of this <see cref="TrendLine"/>.
		/// </summary>
		public int? Order
		{
			get { return _order; }
			set
			{
				_order = value;
				notifyPropertyChanged("Order");
			}
		}

		/// <summary>
		/// Gets or sets a value that represent the period before and after trend.
		/// </summary>
		public int? Period
		{
			get { return _period; }
			set
			{
				_period = value;
				notifyPropertyChanged("Period");
			}
		}

		/// <summary>
		/// Gets or sets a value that represent the period forward a <see cref="TrendLine"/> should
		/// be extended.
		/// </summary>
		public double Forward
		{
			get { return _forward; }
			set
			{
				_forward = value;
				notifyPropertyChanged("Forward");
			}
		}

		/// <summary>
		/// Gets or sets a value that represent the period backward a <see cref="TrendLine"/> should
		/// be extended.
		/// </summary>
		public double Backward
		{
			get { return _backward; }
			set
			{
				_backward = value;
				notifyPropertyChanged("Backward");
			}
		}

		/// <summary>
		/// Gets or sets the Y-intercept of this <see cref="TrendLine"/>.
		/// </summary>
		public double Intercept
		{
			get { return _intercept; }
			set
			{
				_intercept = value;
				notifyPropertyChanged("Intercept");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the R-squared value
		/// for this trendline should be displayed.
		/// </summary>
		public bool DisplayRSquaredValue
		{
			get { return _dispRSqr; }
			set
			{
				_dispRSqr = value;
				notifyPropertyChanged("DisplayRSquaredValue");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the formula for this trend should
		/// be displayed on the chart as well.
		/// </summary>
		public bool DisplayEquation
		{
			get { return _dispEq; }
			set
			{
				_dispEq = value;
				notifyPropertyChanged("DisplayEquation");
			}
		}

		/// <summary>
		/// Gets or sets the TrendLine's Label.
		/// </summary>
		public TrendlineLabel Label
		{
			get { return _trendlineLbl; }
			set
			{
				_trendlineLbl = value;
				notifyPropertyChanged("Label");
			}
		}

		#endregion

		#region IOfficeXmlSerializable Members

		/// <summary>
		/// Elements are read in sequence, so these calls follow the order the children appear
		/// inside trendline; reordering them would skip or misread elements.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (var c = context.Read(xmlName))
			{
				Name = c.ReadOptionalElementString("name");
	            ShapeProperties = c.ReadOptionalElement<ShapeProperties>("spPr");
				// trendlineType is the only child read as required; every other child falls back
				// to null, 0 or false when absent.
				Type = c.ReadElementEnumAttribute<TrendlineType>("trendlineType");
				Order = c.ReadOptionalElementIntegerAttribute("order");
				Period = c.ReadOptionalElementIntegerAttribute("period");
				// A missing forward, backward or intercept element reads as 0, which is also the
				// value the writer omits, so 0 round-trips through absence.
				Forward = c.ReadOptionalElementDoubleAttribute("forward", 0);
				_backward = c.ReadOptionalElementDoubleAttribute("backward", 0);
				Intercept = c.ReadOptionalElementDoubleAttribute("intercept", 0);
				DisplayRSquaredValue = c.ReadOptionalElementBooleanAttribute("dispRSqr", false);
				DisplayEquation = c.ReadOptionalElementBooleanAttribute("dispEq", false);
				Label = c.ReadOptionalElement<TrendlineLabel>("trendlineLbl");
                Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		/// <summary>
		/// Writes children in the same order ReadXml expects them; keep the two lists aligned.
		/// </summary>
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (var c = context.Write(xmlName))
			{
				c.WriteOptionalElementString("name", Name);
			    c.WriteOptionalElement(ShapeProperties);
                c.WriteElementEnumAttribute<TrendlineType>("trendlineType", Type);
				// A null Order or Period writes no element and reads back as null.
				c.WriteOptionalElementIntegerAttribute("order", Order);
				c.WriteOptionalElementIntegerAttribute("period", Period);
				// Values equal to 0 are omitted, e.g. Forward 0 writes nothing while Forward 2.5
				// writes a forward element with val 2.5.
				c.WriteOptionalElementDoubleAttribute("forward", "val", Forward, 0);
				c.WriteOptionalElementDoubleAttribute("backward", "val", _backward, 0);
				c.WriteOptionalElementDoubleAttribute("intercept", "val", Intercept, 0);
				c.WriteOptionalElementBooleanAttribute("dispRSqr", DisplayRSquaredValue);
				c.WriteOptionalElementBooleanAttribute("dispEq", DisplayEquation);
				c.WriteOptionalElement(Label);
                c.WriteOptionalElement(Extension);
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raises an event when a property in the <see cref="TrendLine"/> instance has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Methods

		void notifyPropertyChanged(string propertyName)
		{
			// The handler is copied to a local so a subscriber removed between the null check and
			// the call cannot cause a null invocation.
			var eventHandler = PropertyChanged;
			if (eventHandler != null)
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
