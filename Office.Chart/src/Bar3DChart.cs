/*
 * Models a 3D bar chart with three axis slots (category, value and series by default) and reads
 * and writes its "bar3DChart" element. The constructor fills the slots and links each axis to the
 * axis it crosses. When reading, each axis id is passed to the context's axis resolver with a
 * callback that fills the matching slot. Writing emits the ids in the same slot order. The typed
 * accessors such as ValueAxis search the slots by type, so they follow whatever axes are currently
 * assigned.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
	public class Bar3DChart : BarChartBase, I3DChart
	{
		/// <summary>
		/// By default the category axis is at the bottom and the value axis on the left, and these
		/// two cross each other. The series axis crosses the value axis.
		/// </summary>
		public Bar3DChart()
		{
			FirstAxis = new CategoryAxis();
			FirstAxis.Position = AxisPosition.Bottom;
			SecondAxis = new ValueAxis();
			SecondAxis.Position = AxisPosition.Left;
			ThirdAxis = new SeriesAxis();

			_firstAxis.CrossAxis = _secondAxis;
			_secondAxis.CrossAxis = _firstAxis;
			_thirdAxis.CrossAxis = _secondAxis;
		}

		/// <summary>
		/// Only a switch to Bar changes anything. The value axis moves from a vertical side to the
		/// bottom, and the category axis moves from a horizontal side to the left. Axes already on
		/// the target side are left where they are. For example, the constructor's Bottom category
		/// and Left value axes become a Left category axis and a Bottom value axis.
		/// </summary>
		internal override void OnDirectionChanged( BarDirection direction )
		{
			var valueAxis = ValueAxis;
			var categoryAxis = CategoryAxis;

			if( direction == BarDirection.Bar )
			{
				switch( valueAxis.Position )
				{
					case AxisPosition.Left:
					case AxisPosition.Right:
						valueAxis.Position = AxisPosition.Bottom;
						break;
				}
				switch( categoryAxis.Position )
				{
					case AxisPosition.Bottom:
					case AxisPosition.Top:
						categoryAxis.Position = AxisPosition.Left;
						break;
				}
			}
		}

		public ValueAxis ValueAxis
		{
			get { return GetFirstAxis<ValueAxis>(); }
		}

		/// <summary>
		/// Scans the slots in GetAxes order (first, second, third) and returns the first axis that
		/// is a T. An empty slot fails the "as" cast and is skipped. Returns null when no slot
		/// matches.
		/// </summary>
		private T GetFirstAxis<T>() where T : Axis
		{
			foreach( var axis in GetAxes() )
			{
				var result = axis as T;
				if( result != null )
					return result;
			}
			return null;
		}

		public CategoryAxis CategoryAxis
		{
			get { return GetFirstAxis<CategoryAxis>(); }
		}

		public SeriesAxis SeriesAxis
		{
			get { return GetFirstAxis<SeriesAxis>(); }
		}
		public Axis FirstAxis
		{
			get
			{
				return _firstAxis;
			}
			// ReplaceCrossAxis is given the old axis before the field is overwritten, so it still
			// sees the previous value.
			set { ReplaceCrossAxis( _firstAxis, value ); _firstAxis = value; NotifyPropertyChanged( "FirstAxis" ); }
		}
		public Axis SecondAxis
		{
			get
			{
				return _secondAxis;
			}
			set { ReplaceCrossAxis( _secondAxis, value ); _secondAxis = value; NotifyPropertyChanged( "SecondAxis" ); }
		}
		public Axis ThirdAxis
		{
			get
			{
				return _thirdAxis;
			}
			set { ReplaceCrossAxis( _thirdAxis, value ); _thirdAxis = value; NotifyPropertyChanged( "ThirdAxis" ); }
		}

		public int GapWidth { get { return _gapWidth; } set { _gapWidth = value; NotifyPropertyChanged( "GapWidth" ); } }
		public int GapDepth { get { return _gapDepth; } set { _gapDepth = value; NotifyPropertyChanged( "GapDepth" ); } }
		public ChartShape Shape { get { return _shape; } set { _shape = value; NotifyPropertyChanged( "Shape" ); } }

		/// <summary>
		/// Both gap values default to 150, the same default that ReadXmlCore and WriteXmlCore use.
		/// </summary>
		int _gapDepth = 150;
		int _gapWidth = 150;
		ChartShape _shape;

		Axis _firstAxis;
		Axis _secondAxis;
		Axis _thirdAxis;

		protected override void VerifyAxes()
		{
		}

		internal override void ReadXmlCore( ReadContext context )
		{
			using( var xmlContext = context.Read( "bar3DChart" ) )
			{
				ReadXmlBase( xmlContext );

				// Missing elements fall back to 150 and Box, the same defaults the writer is
				// given, so reading and writing agree.
				GapWidth = xmlContext.ReadOptionalElementIntegerAttribute( "gapWidth", 150 );
				GapDepth = xmlContext.ReadOptionalElementIntegerAttribute( "gapDepth", 150 );
				Shape = xmlContext.ReadOptionalElementEnumAttribute( "shape", "val", ChartShape.Box, ChartShape.Box );

				var axisResolver = ReadContextData.GetAxisResolver( xmlContext );
				// The axId elements are positional. The first two are required and fill FirstAxis
				// and SecondAxis. The optional third fills ThirdAxis.
				axisResolver.AddAction( xmlContext.ReadElementUIntegerAttribute( "axId" ), a => FirstAxis = a );
				axisResolver.AddAction( xmlContext.ReadElementUIntegerAttribute( "axId" ), a => SecondAxis = a );
				axisResolver.AddAction( xmlContext.ReadOptionalElementUIntegerAttribute( "axId" ), a => ThirdAxis = a );
				xmlContext.WarnIf( "crtExt" );
				/* omitted:
				 * - extLst
				 */
			}
		}

		internal override void WriteXmlCore( WriteContext context )
		{
			using( var xmlContext = context.Write( "bar3DChart" ) )
			{
				WriteXmlBase( xmlContext );

				xmlContext.WriteOptionalElementIntegerAttribute( "gapWidth", GapWidth, 150 );
				xmlContext.WriteOptionalElementIntegerAttribute( "gapDepth", GapDepth, 150 );
				xmlContext.WriteOptionalElementEnumAttribute( "shape", "val", Shape, ChartShape.Box, ChartShape.Box );

				xmlContext.WriteElementUIntegerAttribute( "axId", "val", FirstAxis.Id );
				xmlContext.WriteElementUIntegerAttribute( "axId", "val", SecondAxis.Id );
				// The third id is written only when a third axis exists, which matches the
				// optional third axId on read.
				if( ThirdAxis != null )
					xmlContext.WriteElementUIntegerAttribute( "axId", "val", _thirdAxis.Id );
				/* omitted:
				 * - extLst
				 */
				xmlContext.WarnIf( "crtExt" );
			}
		}

		/// <summary>
		/// Always yields all three slots in a fixed order, including a null ThirdAxis. GetFirstAxis
		/// depends on this order.
		/// </summary>
		internal override IEnumerable<Axis> GetAxes()
		{
			yield return FirstAxis;
			yield return SecondAxis;
			yield return ThirdAxis;
		}
	}
}
