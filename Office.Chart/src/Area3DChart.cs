using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Chart
{
    /// <summary>
    /// Represents an Area3DChart
    /// </summary>
	public class Area3DChart : AreaChartBase, I3DChart
	{
		/// <summary>
		/// The three axis fields are set through their properties so that OnAxisChanged sees the
		/// old and new axis; assigning the fields directly skips that notification.
		/// </summary>
		Axis _firstAxis;
		int _gapDepth;
		Axis _secondAxis;
		Axis _thirdAxis;
		
		
		
        /// <summary>
        /// Returns the vertical axis in the chart
        /// </summary>
		public Axis VerticalAxis 
		{ 
			get 
			{ 
				// Only an axis positioned Left or Right counts as vertical; the constructor places
				// FirstAxis on the left, so a new chart returns it. Returns null when no axis has
				// such a position.
				return GetAxes().FirstOrDefault(a => a.Position == AxisPosition.Left || a.Position == AxisPosition.Right);
			} 
		}

        /// <summary>
        /// Gets or sets the distance between series
        /// </summary>
		public int GapDepth
		{
			get
			{
				return _gapDepth;
			}
			set
			{
				_gapDepth = value;
				// Raised on every set, even when the value is unchanged.
				NotifyPropertyChanged("GapDepth");
			}
		}

        /// <summary>
        /// Gets or sets the first axis in the chart
        /// </summary>
		public Axis FirstAxis
		{
			get 
			{
				return _firstAxis;
			}
			set 
			{
				// OnAxisChanged runs before the field is replaced, so it receives the previous
				// axis as its first argument.
				OnAxisChanged(_firstAxis, value);
				_firstAxis = value; 
			} 
		}

        /// <summary>
        /// Gets or sets the second axis in the chart
        /// </summary>
		public Axis SecondAxis
		{ 
			get 
			{
				return _secondAxis;
			}
			set 
			{
				OnAxisChanged(_secondAxis, value);
				_secondAxis = value; 
			}				
		}

        /// <summary>
        /// Gets or sets the third axis in the chart
        /// </summary>
		public Axis ThirdAxis
		{ 
			get 
			{
				return _thirdAxis; 
			}
			set 
			{
				// Reads the old axis through the property rather than the field; both return the
				// same value here.
				OnAxisChanged(ThirdAxis, value);
				_thirdAxis = value;
			}  
		}

        /// <summary>
        /// Returns the Value axis in the chart
        /// </summary>
		public ValueAxis ValueAxis
		{
			get
			{
				// Returns the first ValueAxis in GetAxes order (First, Second, Third), or null if
				// none is present.
				return GetAxes().OfType<ValueAxis>().FirstOrDefault();
			}
		}

        /// <summary>
        /// Returns the Category axis in the chart
        /// </summary>
		public CategoryAxis CategoryAxis
		{
			get
			{
				return GetAxes().OfType<CategoryAxis>().FirstOrDefault();
			}
		}
		
			/// <summary>
			/// Initializes a new Area3DChart instance.
			/// </summary>
		public Area3DChart()
		{
			// The axes are created first and cross-linked afterwards, because CrossAxis needs both
			// ends to exist. The value and category axes cross each other, and the series axis
			// crosses the category axis.
			FirstAxis = new ValueAxis() { Position = AxisPosition.Left };
			SecondAxis = new CategoryAxis();
			ThirdAxis = new SeriesAxis();
			FirstAxis.CrossAxis = SecondAxis;
			SecondAxis.CrossAxis = FirstAxis;
			ThirdAxis.CrossAxis = SecondAxis;
		}



		/// <summary>
		/// Left empty, so this chart imposes no check on its axes.
		/// </summary>
		protected override void VerifyAxes()
		{
		}
		#region Serialization

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext localContext = context.Read("area3DChart"))
			{
				ReadXmlBase(localContext);

				// A missing gapDepth element reads as 150, the same default that WriteXmlCore
				// omits on output, so the value round-trips.
				_gapDepth = localContext.ReadOptionalElementIntegerAttribute("gapDepth", 150); 

				

				// Axis ids are resolved later through the resolver, because the axes themselves
				// may not have been read yet. The delegates assign through the properties, so
				// OnAxisChanged still runs.
				AxisResolver resolver = ReadContextData.GetAxisResolver(context);
				
				// The order of the axId elements matters: the first two are required and map to
				// First and Second. The optional third maps to ThirdAxis.
				resolver.AddAction(localContext.ReadElementUIntegerAttribute("axId"), delegate(Axis a) { FirstAxis = a; });
				resolver.AddAction(localContext.ReadElementUIntegerAttribute("axId"), delegate(Axis a) { SecondAxis = a; });
				resolver.AddAction(localContext.ReadOptionalElementUIntegerAttribute("axId"), delegate(Axis a) { ThirdAxis = a; });

				Extension = localContext.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}
        
       
		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext localContext = context.Write("area3DChart"))
			{
				WriteXmlBase(localContext); 
				localContext.WriteOptionalElementIntegerAttribute("gapDepth", _gapDepth, 150);

				// FirstAxis and SecondAxis must be non-null here; only ThirdAxis may be absent and
				// is then skipped.
				localContext.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
				localContext.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
				if(ThirdAxis != null)
				{
					localContext.WriteElementUIntegerAttribute("axId", ThirdAxis.Id);
				}
				localContext.WriteOptionalElement(Extension);
			}
		}
		#endregion Serialization

		internal override IEnumerable<Axis> GetAxes()
		{
			yield return FirstAxis;
			yield return SecondAxis;
			// Can yield null for ThirdAxis when the file had no third axId, so callers of GetAxes
			// may receive a null entry.
			yield return ThirdAxis;
		}
	}
}
