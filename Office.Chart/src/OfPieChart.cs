using System.Collections.Generic;
using Office.Chart;
using Office.Core.Serialization;
using System.Collections.ObjectModel;

#if WPF
using System.Windows;
#else
using Office.Drawing;
#endif

namespace Office.Chart
{
	public class OfPieChart : PieChartBase
	{
		public OfPieType OfPieType { get { return ofPieType; } set { ofPieType = value; } }
		public int GapWidth { get { return gapWidth; } set { gapWidth = value; } }
		public SplitType SplitType { get { return splitType; } set { splitType = value; } }
		public double SplitPosition { get { return splitPosition; } set { splitPosition = value; } }
		public int CustomSplit { get { return customSplit; } set { customSplit = value; } }
		public int SecondPieSize { get { return secondPieSize; } set { secondPieSize = value; } }
		public ObservableCollection<ChartLines> ChartLines { get { return chartLines; } }

		readonly ObservableCollection<ChartLines> chartLines = new ObservableCollection<ChartLines>();

		int gapWidth = 150;
		int customSplit;
		int secondPieSize = 75;
		OfPieType ofPieType;
		double splitPosition;
		SplitType splitType;

		protected override void VerifyAxes()
		{
		}

		internal override void ReadXmlCore( ReadContext context )
		{
			using( var xmlContext = context.Read( "ofPieChart" ) )
			{
				OfPieType = xmlContext.ReadElementEnumAttribute<OfPieType>( "ofPieType" );
				ReadXmlBase( xmlContext );

				GapWidth = xmlContext.ReadOptionalElementIntegerAttribute( "gapWidth", 150 );
				SplitType = xmlContext.ReadOptionalElementEnumAttribute<SplitType>( "splitType", Office.Chart.SplitType.Position );
				SplitPosition = xmlContext.ReadOptionalElementDoubleAttribute( "splitPos", 0 );
				CustomSplit = xmlContext.ReadOptionalElementIntegerAttribute( "custSplit", 0 );
				SecondPieSize = xmlContext.ReadOptionalElementIntegerAttribute( "secondPieSize", 75 );
				while( xmlContext.ReaderLocalName == "serLines" )
				{
					ChartLines.Add( xmlContext.ReadElementAs<ChartLines>( "serLines" ) );
				}

				Extension = xmlContext.ReadOptionalElement<ExtensionElement>( "extLst" );
			}
		}

		internal override void WriteXmlCore( WriteContext context )
		{
			using( var xmlContext = context.Write( "ofPieChart" ) )
			{
				xmlContext.WriteElementEnumAttribute( "ofPieType", OfPieType );
				WriteXmlBase( xmlContext );

				xmlContext.WriteOptionalElementIntegerAttribute( "gapWidth", GapWidth, 150 );
				xmlContext.WriteOptionalElementEnumAttribute( "splitType", SplitType, Office.Chart.SplitType.Position );
				xmlContext.WriteOptionalElementDoubleAttribute( "splitPos", "val", SplitPosition, 0.0 );
				xmlContext.WriteOptionalElementDoubleAttribute( "custSplit", "val", CustomSplit, 0.0 );
				xmlContext.WriteOptionalElementIntegerAttribute( "secondPieSize", SecondPieSize, 75 );
				foreach( ChartLines chartLine in ChartLines )
				{
					xmlContext.WriteElementAs( chartLine, "serLines" );
				}

				xmlContext.WriteOptionalElement( Extension );
			}
		}

		internal override IEnumerable<Axis> GetAxes()
		{
			yield break;
		}
	}
}
