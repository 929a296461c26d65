/*
 * Holds the options and series of a bubble chart and moves them to and from a bubbleChart XML
 * element. ReadXmlCore and WriteXmlCore handle the children in one shared order: vary colors,
 * series, data labels, the bubble options, then two axis ids. On read, the axes are not assigned
 * directly: each id goes to an axis resolver with a callback that fills FirstAxis or SecondAxis.
 * VerifyAxes then makes each axis the other's cross axis.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
	public class BubbleChart : ChartBase
	{
		private ObservableCollection<BubbleSeries> _series;
		/// <summary>
		/// Nullable, unlike the other flags, and read without a default value; it is passed to the
		/// writer as is.
		/// </summary>
		private bool? bubble3D;
		private int bubbleScale;
		private DataLabels dlbls;
		private Axis firstAxis;
		private Axis secondAxis;
		private bool showNegBubbles;
		private SizeRepresents sizeRepresents;
		private bool varyColors;
		
		internal Axis FirstAxis
		{
		    get { return firstAxis; }
		    set { firstAxis = value; }
		}
		
		internal Axis SecondAxis
		{
		    get { return secondAxis; }
		    set { secondAxis = value; }
		}
		
		public bool VaryColors
		{
		    get { return varyColors; }
		    set { varyColors = value; NotifyPropertyChanged("VaryColors"); }
		}
		
		/// <summary>
		/// Built lazily through CreateSeriesCollection, so callers and ReadXmlCore get a collection
		/// without a null check.
		/// </summary>
		public ObservableCollection<BubbleSeries> Series
		{ get { if (_series == null) _series = CreateSeriesCollection<BubbleSeries>(); return _series; } }
		
		public bool? Bubble3D
		{
		    get { return bubble3D; }
		    set { bubble3D = value; NotifyPropertyChanged("Bubble3D"); }
		}
		
		public int BubbleScale
		{
		    get { return bubbleScale; }
		    set { bubbleScale = value; NotifyPropertyChanged("BubbleScale"); }
		}
		
		public SizeRepresents SizeRepresents
		{
		    get { return sizeRepresents; }
		    set { sizeRepresents = value; NotifyPropertyChanged("SizeRepresents"); }
		}
		
		public bool NegativeBubblesVisible
		{
		    get { return showNegBubbles; }
		    set { showNegBubbles = value; NotifyPropertyChanged("NegativeBubblesVisible"); }
		}
		
		public DataLabels DataLabels
		{
		    get { return dlbls; }
		    set { dlbls = value; NotifyPropertyChanged("DataLabels"); }
		}
		
		/// <summary>
		/// Both fields must already be set; on read this happens through the resolver callbacks
		/// registered in ReadXmlCore.
		/// </summary>
		protected override void VerifyAxes()
		{
		    firstAxis.CrossAxis = secondAxis;
		    secondAxis.CrossAxis = firstAxis;
		}
		
		internal override void ReadXmlCore(ReadContext context)
		{
		    using (var reader = context.Read("bubbleChart"))
		    {
		        // Assigns the field rather than the VaryColors property, so unlike the values read
		        // below it raises no change notification.
		        varyColors = reader.ReadVaryColors();
		        // Cleared first so reading into an existing chart replaces its series instead of
		        // appending to them.
		        Series.Clear();
		        // Stops at the first child not named ser, so only a run of consecutive series is
		        // collected.
		        while (reader.ReaderLocalName == "ser")
		        {
		            var series = new BubbleSeries();
		            series.ReadXmlCore(reader);
		            Series.Add(series);
		        }
		        this.DataLabels = reader.ReadOptionalElement<DataLabels>("dLbls");
		        Bubble3D = reader.ReadOptionalElementBooleanAttribute("bubble3D");
		        // A missing bubbleScale yields 100, the same default given to the writer;
		        // showNegBubbles falls back to false and sizeRepresents to Area.
		        BubbleScale = reader.ReadOptionalElementIntegerAttribute("bubbleScale", 100);
		        NegativeBubblesVisible = reader.ReadOptionalElementBooleanAttribute("showNegBubbles", false);
		        SizeRepresents = reader.ReadOptionalElementEnumAttribute("sizeRepresents", SizeRepresents.Area);
		        var resolver = reader.GetAxisResolver();
		        // The axId elements are matched by position: the first sets FirstAxis, the second
		        // SecondAxis.
		        resolver.AddAction(reader.ReadElementUIntegerAttribute("axId"), a => FirstAxis = a);
		        resolver.AddAction(reader.ReadElementUIntegerAttribute("axId"), a => SecondAxis = a);
		        reader.WarnIf("ext");
		    }
		}
		
		internal override void WriteXmlCore(WriteContext context)
		{
		    using (var writer = context.Write("bubbleChart"))
		    {
		        context.WriteVaryColors(VaryColors);
		        foreach (var series in Series)
		            writer.WriteElement(series);
		        writer.WriteOptionalElement(DataLabels);
		        writer.WriteOptionalElementBooleanAttribute("bubble3D", Bubble3D);
		        writer.WriteOptionalElementIntegerAttribute("bubbleScale", BubbleScale, 100);
		        writer.WriteOptionalElementBooleanAttribute("showNegBubbles", NegativeBubblesVisible);
		        writer.WriteOptionalElementEnumAttribute<SizeRepresents>("sizeRepresents", SizeRepresents);
		        // Reads Id from both axes, so they must be assigned before writing.
		        writer.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
		        writer.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
		        writer.WarnIf("ext");
		    }
		}
		
		/// <summary>
		/// Same first-then-second order as the axId elements.
		/// </summary>
		internal override IEnumerable<Axis> GetAxes()
		{
		    yield return FirstAxis;
		    yield return SecondAxis;
		}
	}
}
