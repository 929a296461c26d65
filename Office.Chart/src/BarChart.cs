/*
 * Models a bar or column chart with two axes, gap width, overlap and series lines, and maps it to
 * a barChart XML element. The constructor builds a bottom category axis and a left value axis that
 * cross each other. OnDirectionChanged moves those axes when the bars turn horizontal or vertical.
 * ValueAxis and CategoryAxis pick between the two private axis slots by type. On read, the two
 * axId values go to an axis resolver whose callbacks fill the slots; GetAxes and the writer use
 * the same first-then-second order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Chart.Internals;

namespace Office.Chart
{
    // omit dataLabels
    // omit extLst

    public class BarChart : BarChartBase
    {
        /// <summary>
        /// The same 150 is the field default and the default passed to both the gapWidth reader and
        /// writer, so keep all three equal.
        /// </summary>
        private int _gapWidth = 150;
        private int _overlap;
        private List<ChartLines> _chartLines;
        private Axis _secondAxis;

        public BarChart()
        {
            // Column layout: categories along the bottom, values up the left.
            this.FirstAxis = new CategoryAxis {Position = AxisPosition.Bottom};
            this.SecondAxis = new ValueAxis {Position = AxisPosition.Left};

            // Each axis records the other as the one it crosses; VerifyAxes later restores this
            // pairing by axis type rather than by slot.
            this.FirstAxis.CrossAxis = this.SecondAxis;
            this.SecondAxis.CrossAxis = this.FirstAxis;
        }

        internal override void OnDirectionChanged(BarDirection direction)
        {
            Axis valueAxis = this.ValueAxis;
            Axis catAxis = this.CategoryAxis;

            // Horizontal bars: a value axis on the left or right moves to the bottom, and a
            // category axis at the bottom or top moves to the left. A value axis already at the
            // top, or a category axis at the right, keeps its position.
            if (direction == BarDirection.Bar)
            {
                switch (valueAxis.Position)
                {
                    case AxisPosition.Left:
                    case AxisPosition.Right:
                        valueAxis.Position = AxisPosition.Bottom;
                        break;
                }
                switch (catAxis.Position)
                {
                    case AxisPosition.Left:
                        break;

                    case AxisPosition.Bottom:
                    case AxisPosition.Top:
                        catAxis.Position = AxisPosition.Left;
                        break;
                }
            }
            else
            {
                // Vertical columns: a value axis at the bottom or top goes to the left, and a
                // category axis on either side goes to the bottom; other positions are kept.
                switch (valueAxis.Position)
                {
                    case AxisPosition.Bottom:
                    case AxisPosition.Top:
                        valueAxis.Position = AxisPosition.Left;
                        break;
                }
                switch (catAxis.Position)
                {
                    case AxisPosition.Left:
                        catAxis.Position = AxisPosition.Bottom;
                        break;
                    case AxisPosition.Right:
                        catAxis.Position = AxisPosition.Bottom;
                        break;
                }
            }
        }

        /// <summary>
        /// Flattens the values of every series, in Series order, into one lazy sequence, casting
        /// each series to BarSeries as it is enumerated.
        /// </summary>
        public IEnumerable<NumericValue> Values
        {
            get
            {
                foreach (BarSeries barSeries in Series)
                {
                    foreach (NumericValue value in barSeries.Values.NumericValues)
                    {
                        yield return value;
                    }
                }
            }
        }

        public int GapWidth
        {
            get { return _gapWidth; }
            set { _gapWidth = value; NotifyPropertyChanged("GapWidth"); }
        }

        public int Overlap
        {
            get { return _overlap; }
            set { _overlap = value; NotifyPropertyChanged("Overlap"); }
        }
        
        public List<ChartLines> ChartLines
        {
            get
            {
                if (_chartLines == null)
                    _chartLines = new List<ChartLines>();
                return _chartLines;
            }
        }

        public ValueAxis ValueAxis
        {
            get
            {
                // The first slot is checked first, and whichever slot holds a ValueAxis wins; if
                // neither does, the result is null.
                var axis = this.FirstAxis as ValueAxis;
                if (axis != null)
                    return axis;
                return this._secondAxis as ValueAxis;
            }
        }

        public Axis CategoryAxis
        {
            get
            {
                // Returns the slot that ValueAxis did not choose: if the first slot is a value
                // axis the second is returned, otherwise the first, whatever its type.
                var axis = this.FirstAxis as ValueAxis;
                if (axis != null)
                {
                    return _secondAxis;
                }
                return this.FirstAxis;
            }
        }
        private Axis FirstAxis { get; set; }
        private Axis SecondAxis
        {
            get { return _secondAxis; }
            set { _secondAxis = value; }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var writer = context.Write("barChart"))
            {
                WriteXmlBase(writer);
                writer.WriteOptionalElementIntegerAttribute("gapWidth", "val", this.GapWidth, 150);
                writer.WriteOptionalElementIntegerAttribute("overlap", "val", this.Overlap, 0);

                foreach (var chartLines in ChartLines)
                    writer.WriteElementAs(chartLines, "serLines");

                // Both axis ids are always written, since the reader requires them.
                writer.WriteElementUIntegerAttribute("axId", "val", this.FirstAxis.Id);
                writer.WriteElementUIntegerAttribute("axId", "val", this.SecondAxis.Id);

                writer.WarnIf("crtExt");
            }
        }

        protected override void VerifyAxes()
        {
            this.ValueAxis.CrossAxis = this.CategoryAxis;
            this.CategoryAxis.CrossAxis = this.ValueAxis;
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext reader = context.Read("barChart"))
            {
                reader.PassAttributes();

                ReadXmlBase(reader);

                this.GapWidth = reader.ReadOptionalElementIntegerAttribute("gapWidth", "val", 150);
                this.Overlap = reader.ReadOptionalElementIntegerAttribute("overlap", "val", 0);

                // Consumes consecutive serLines elements until another element follows, appending
                // each one to ChartLines.
                var chartLines = reader.ReadOptionalElementAs<ChartLines>("serLines");
                while (chartLines != null)
                {
                    this.ChartLines.Add(chartLines);
                    chartLines = reader.ReadOptionalElementAs<ChartLines>("serLines");
                }

                var axisResolver = ReadContextData.GetAxisResolver(reader);

                // Once the resolver runs its actions, the first axId read fills FirstAxis and the
                // second fills SecondAxis, which matches the writer's order.
                axisResolver.AddAction(
                    reader.ReadElementUIntegerAttribute("axId"),
                    axis => { 
                        this.FirstAxis = axis; 
                    });

                axisResolver.AddAction(
                    reader.ReadElementUIntegerAttribute("axId"),
                    axis => { this.SecondAxis = axis; });

                reader.WarnIf("crtExt");
            }
        }

        public IEnumerable<NumericValue> GetValues()
        {
            foreach (BarSeries barSeries in Series)
            {
                foreach (NumericValue value in barSeries.Values.Values)
                {
                    yield return value;
                }
            }
        }

        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
        }
    }
}
