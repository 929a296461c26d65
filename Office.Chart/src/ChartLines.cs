/*
 * Holds the optional shape properties of a chart-lines element. It reads and writes them through
 * the Office XML contexts under an element name the caller supplies. Reading assigns through the
 * property setter, so loading XML also raises PropertyChanged for "ShapeProperties".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
	public class ChartLines : IOfficeXmlSerializableAs, INotifyPropertyChanged, IShape
	{
		private ShapeProperties spPr;

		public ShapeProperties ShapeProperties
		{
			get { return spPr; }
			set { spPr = value; notifyPropertyChanged("ShapeProperties"); }
		}

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (var n = context.Read(name))
			{
				ShapeProperties = n.ReadOptionalElement<ShapeProperties>("spPr");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (var n = context.Write(name))
			{
				n.WriteOptionalElement(ShapeProperties);
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		private void notifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler eh = PropertyChanged;
			// Copying the handler to a local first means a subscriber that detaches between the
			// null check and the call cannot cause a null invocation.
			if (eh != null) { eh(this, new PropertyChangedEventArgs(propertyName)); }
		}

		#endregion
	}
}
