using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Specifies that the area Chart consists of a series of AreaSeries
    /// elements that defined the data of the series that would be
    /// displayed on the Chart, and a series of Axes which the series
    /// values would be plotted against.
    /// </summary>
    public class AreaChart
        : AreaChartBase
    {
        /// <summary>
        /// Constructs the default Area Chart object.
        /// </summary>
        public AreaChart()
        {
            // The default layout puts categories along the bottom and values on the left, each
            // crossing the other.
            FirstAxis = new CategoryAxis()
            {
                Position = AxisPosition.Bottom,
            };
            SecondAxis = new ValueAxis()
            {
                Position = AxisPosition.Left,
                CrossAxis = FirstAxis
            };
            // Set after construction because SecondAxis did not yet exist while FirstAxis was
            // being built.
            FirstAxis.CrossAxis = SecondAxis;
        }
        /// <summary>
        /// Constructs a new instance of AreaChart with an option
        /// to determine the value and category axis.
        /// </summary>
        /// <param name="firstAxis">
        /// The first axis of this area chart.
        /// </param>
        /// <param name="secondAxis">
        /// The second axis of this area chart.
        /// </param>
        public AreaChart(Axis firstAxis, Axis secondAxis)
        {
            // Both axes must be non-null; the cross links below dereference them.
            this.FirstAxis = firstAxis;
            this.SecondAxis = secondAxis;
            FirstAxis.CrossAxis = SecondAxis;
            SecondAxis.CrossAxis = FirstAxis;
        }

        /// <summary>
        /// Gets the vertical axis.
        /// </summary>
        public Axis VerticalAxis
        {
            get
            {
                // Only the first axis position is checked; if it is not left or right, the second
                // axis is taken as vertical.
                switch (this.FirstAxis.Position)
                {
                    case AxisPosition.Left:
                    case AxisPosition.Right:
                        return this.FirstAxis;
                    case AxisPosition.Top:
                    default:
                        return this.SecondAxis;
                }
            }
        }
        /// <summary>
        /// Gets the horizontal axis.
        /// </summary>
        public Axis HorizontalAxis
        {
            get
            {
                // A first axis at top or bottom is horizontal; every other position makes the
                // second axis horizontal.
                switch (FirstAxis.Position)
                {
                    case AxisPosition.Bottom:
                    case AxisPosition.Top:
                        return this.FirstAxis;
                    case AxisPosition.Left:
                    default:
                        return this.SecondAxis;
                }
            }
        }

        /// <summary>
        /// Gets the collection of all categories.
        /// </summary>
        public new DataSource Categories
        {
            get
            {
                // Hides the base property with the same logic; it is chosen only when the static
                // type is AreaChart.
                if (Series.Count == 0)
                {
                    // any series are not existed.
                    return null;
                }

                AreaSeries series = Series[0];
                DataSource address = series.Categories;

                if (address == null)
                {
                    int count
                        = GetDisplayInformation().Count;
                    return StringLiteral.NewStringLiteral(1, count);
                }

                return address;
            }
        }
        Axis FirstAxis { get; set; }
        Axis SecondAxis { get; set; }
        #region Protected Methods ---------------------------------
        /// <summary>
        /// Verifies axes with this object.
        /// </summary>
        protected override void VerifyAxes()
        {
            // Relinks the cross axes by orientation rather than by order, so each vertical axis
            // crosses the horizontal one.
            VerticalAxis.CrossAxis = HorizontalAxis;
            HorizontalAxis.CrossAxis = VerticalAxis;
        }
        #endregion

        #region internal methods -------------------------------------

        /// <summary>
        /// Reads data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for reader to chart.
        /// </param>
        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext readContext = context.Read("areaChart"))
            {
                ReadXmlBase(readContext);
                // Axis ids are read before the axes themselves are loaded, so assignment is
                // deferred to the resolver.
                AxisResolver resolver = ReadContextData.GetAxisResolver(
                    readContext);
                // The two axId elements are read in order; the first fills FirstAxis and the
                // second SecondAxis.
                resolver.AddAction(readContext.ReadElementUIntegerAttribute(
                    "axId"), delegate(Axis a) { FirstAxis = a; });
                resolver.AddAction(readContext.ReadElementUIntegerAttribute(
                    "axId"), delegate(Axis a) { SecondAxis = a; });
                Extension = readContext.ReadOptionalElement<ExtensionElement>(
                    "extLst");
            }
        }

        /// <summary>
        /// Writes data from a XML stream.
        /// </summary>
        /// <param name="context">
        /// A context structure for writter to chart.
        /// </param>
        internal override void WriteXmlCore(
            WriteContext context)
        {
            using (WriteContext writeContext = context.Write("areaChart"))
            {
                WriteXmlBase(writeContext);
                // Both axes must be set, because their ids are read here.
                writeContext.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
                writeContext.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
                writeContext.WriteOptionalElement(Extension);
            }
        }
        /// <summary>
        /// Gets a collection of axes.
        /// </summary>
        /// <returns>
        /// A collection of axes.
        /// </returns>
        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
        }
        #endregion
    }
}
