/*
 * Holds the style, series and labels of a radar chart and moves them to and from a radarChart XML
 * element. Reading and writing use one shared child order: radarStyle, varyColors, series, dLbls,
 * then two axId elements. On read, the axes are attached through axis resolver callbacks rather
 * than assigned directly. VerifyAxes then links the pair as each other's cross axis.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
	#region RadarChart

	public class RadarChart : ChartBase
	{
		private ObservableCollection<RadarSeries> _series;
		private DataLabels dlbls;
		private Axis firstAxis;
		private RadarStyle radarStyle;
		private Axis secondAxis;
		private bool varyColors;
		/// <summary>
		/// Created on first access, so callers never see a null collection.
		/// </summary>
		public ObservableCollection<RadarSeries> Series
		{ get { if (_series == null) _series = CreateSeriesCollection<RadarSeries>(); return _series; } }
		
		public RadarStyle RadarStyle
		{
		    get { return radarStyle; }
		    set { radarStyle = value; NotifyPropertyChanged("RadarStyle"); }
		}
		
		public bool VaryColors
		{
		    get { return varyColors; }
		    set { varyColors = value; NotifyPropertyChanged("VaryColors"); }
		}
		
		public Axis FirstAxis
		{
		    get { return firstAxis; }
		    set { firstAxis = value; }
		}
		
		public Axis SecondAxis
		{
		    get { return secondAxis; }
		    set { secondAxis = value; }
		}
		
		public DataLabels DataLabels
		{
		    get { return dlbls; }
		    set { dlbls = value; NotifyPropertyChanged("DataLabels"); }
		}
		
		protected override void VerifyAxes()
		{
		    firstAxis.CrossAxis = SecondAxis;
		    secondAxis.CrossAxis = firstAxis;
		}
		
		internal override void ReadXmlCore(ReadContext context)
		{
		    using (var reader = context.Read("radarChart"))
		    {
		        // Read with the non-optional call, so radarStyle is expected as the first child,
		        // ahead of varyColors.
		        RadarStyle = reader.ReadElementEnumAttribute<RadarStyle>("radarStyle");
		        VaryColors = reader.ReadVaryColors();
		        // Existing series are dropped so a read replaces rather than appends. The loop
		        // then takes only consecutive ser children.
		        Series.Clear();
		        while (reader.ReaderLocalName == "ser")
		        {
		            var series = new RadarSeries();
		            series.ReadXmlCore(reader);
		            Series.Add(series);
		        }
		        DataLabels = reader.ReadOptionalElement<DataLabels>("dLbls");
		        var resolver = reader.GetAxisResolver();
		        // The first axId is bound to FirstAxis and the second to SecondAxis; writing and
		        // GetAxes keep that order.
		        resolver.AddAction(reader.ReadElementUIntegerAttribute("axId"), a => FirstAxis = a);
		        resolver.AddAction(reader.ReadElementUIntegerAttribute("axId"), a => SecondAxis = a);
		    }
		}
		
		internal override void WriteXmlCore(WriteContext context)
		{
		    using (var writer = context.Write("radarChart"))
		    {
		        writer.WriteElementEnumAttribute("radarStyle", RadarStyle);
		        writer.WriteVaryColors(VaryColors);
		        foreach (var series in Series)
		            writer.WriteElement(series);
		        writer.WriteOptionalElement(DataLabels);
		        // Both axes must be assigned here, since their Id is read directly.
		        writer.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
		        writer.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
		    }
		}
		
		internal override IEnumerable<Axis> GetAxes()
		{
		    yield return FirstAxis;
		    yield return SecondAxis;
		}
	}

	#endregion
}
