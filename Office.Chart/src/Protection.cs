using Office.Core.Serialization;

namespace Office.Chart
{
	/// <summary>
	/// Chart protection flags written as a "protection" element holding one optional boolean child
	/// per flag.
	/// </summary>
	public class Protection : IOfficeXmlSerializable
	{
		#region Private fields
		private const string xmlName = "protection";
		private bool _chartObject;
		private bool _data;
		private bool _formatting;
		private bool _selection;
		private bool _userInterface;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether the chart object is protected when the
		/// worksheet is protected.
		/// </summary>
		public bool ChartObject 
		{
		    get { return _chartObject; }
		    set { _chartObject = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the chart data is protected when the
		/// worksheet is protected.
		/// </summary>
		public bool Data
		{
		    get { return _data; }
		    set { _data = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the chart formatting is protected
		/// when the worksheet is protected.
		/// </summary>
		public bool Formatting
		{
		    get { return _formatting; }
		    set { _formatting = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the chart selection is protected
		/// when the worksheet is protected.
		/// </summary>
		public bool Selection
		{
		    get { return _selection; }
		    set { _selection = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the chart user interface is protected
		/// when the worksheet is protected.
		/// </summary>
		public bool UserInterface
		{
		    get { return _userInterface; }
		    set { _userInterface = value; }
		}
		#endregion
		
		#region IOfficeXmlSerializable
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
		    using (var reader = context.Read(xmlName))
		    {
		        // Each child element is optional; a missing element leaves the matching flag
		        // false, so a file without protection children yields all flags off.
		        ChartObject = reader.ReadOptionalElementBooleanAttribute("chartObject", false);
		        Data = reader.ReadOptionalElementBooleanAttribute("data", false);
		        Formatting = reader.ReadOptionalElementBooleanAttribute("formatting", false);
		        Selection = reader.ReadOptionalElementBooleanAttribute("selection", false);
		        UserInterface = reader.ReadOptionalElementBooleanAttribute("userInterface", false);
		    }
		}
		
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
		    using (var writer = context.Write(xmlName))
		    {
		        // Elements are written in the same order they are read: chartObject, data,
		        // formatting, selection, userInterface.
		        writer.WriteOptionalElementBooleanAttribute("chartObject", ChartObject);
		        writer.WriteOptionalElementBooleanAttribute("data", Data);
		        writer.WriteOptionalElementBooleanAttribute("formatting", Formatting);
		        writer.WriteOptionalElementBooleanAttribute("selection", Selection);
		        writer.WriteOptionalElementBooleanAttribute("userInterface", UserInterface);
		    }
		}
		#endregion
	}
}
