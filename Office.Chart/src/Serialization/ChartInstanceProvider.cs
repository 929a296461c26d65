using System;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Chart.Serialization
{
	/// <summary>
	/// This class provides chart objects to the document load process.
	/// </summary>
	public class ChartInstanceProvider : IOfficeInstanceProvider
	{
		#region IOfficeInstanceProvider members

		/// <summary>
		/// Creates a chart instance from the current element of the context.
		/// </summary>
		/// <param name="context">Context to read the Office Open XML document.</param>
		/// <exception cref="NotImplementedException">The element in the chart namespace is not supported.</exception>
		/// <returns>The chart instance read, or <see langword="null"/> if the element is not in the chart namespace.</returns>
		public IOfficeXmlSerializable ReadInstance(ReadContext context)
		{
            // Elements outside the chart namespace are left for other providers to handle.
            if(context.Reader.NamespaceURI
                != "http://schemas.openxmlformats.org/drawingml/2006/chart")
            {
                return null;
            }
            
			IOfficeXmlSerializable instance = createChartInstance(context);

            if (instance != null)
            {
                instance.ReadXml(context);
            }
			return instance;
		}

		private static IOfficeXmlSerializable createChartInstance(ReadContext context)
        {
            switch (context.ReaderLocalName)
            {
                case "chart":
                    return new AttachedChart();
                default:
                    // Inside the chart namespace only chart is supported; any other element throws
                    // rather than returning null.
                    throw new NotImplementedException();
            }
        }
		#endregion
	}
}
