/*
 * Models a line chart with optional high-low lines, up-down bars, marker and smoothing flags, and
 * two axes, and maps it to a lineChart XML element. The constructor builds a category axis at the
 * bottom and a value axis at the left that cross each other. HorizontalAxis and VerticalAxis
 * choose between the two axis slots by the first slot's position, and VerifyAxes uses them to
 * re-pair the crossing. Reading and writing follow one element order, ending with the two axId
 * values that the resolver later turns into the first and second axis.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    // omit dataLabels
    // omit dropLines
    // omit extLst
    public class LineChart : LineChartBase
    {
        private Axis _firstAxis;
        private ChartLines _hiLowLines;
        private bool _marker;
        private Axis _secondAxis;
        private bool _smooth;
        private UpDownBars _upDownBars;

        public LineChart()
        {
            this.FirstAxis = new CategoryAxis();
            this.SecondAxis = new ValueAxis();

            this.FirstAxis.CrossAxis = this.SecondAxis;
            this.SecondAxis.CrossAxis = this.FirstAxis;

            _firstAxis.Position = AxisPosition.Bottom;
            _secondAxis.Position = AxisPosition.Left;
        }

        public DataSource Categories
        {
            get
            {
                if (Series.Count == 0)
                {
                    return null;
                }
                LineSeries firstSeries = Series[0];
                DataSource firstCat = firstSeries.Categories;

                // When the first series has no category data, a string literal built from
                // GetDisplayInformation().Count is returned instead; only the first series'
                // categories are ever consulted.
                if (firstCat == null)
                {
                    int count = GetDisplayInformation()
                        .Count;
                    return StringLiteral.NewStringLiteral(1, count);
                }
                return firstCat;
            }
        }

        public UpDownBars UpDownBars
        {
            get { return this._upDownBars; }
            set
            {
                this._upDownBars = value; NotifyPropertyChanged("UpDownBars");
            }
        }

        public ChartLines HiLowLines
        {
            get { return this._hiLowLines; }
            set
            {
                this._hiLowLines = value; NotifyPropertyChanged("HiLowLines");
            }
        }

        public bool Marker
        {
            get { return this._marker; }
            set
            {
                // Setting the same value does nothing and raises no notification, whereas
                // UpDownBars and HiLowLines notify on every set.
                if (this._marker == value)
                {
                    return;
                }
                this._marker = value;
                this.NotifyPropertyChanged("Marker");
            }
        }

        public bool IsSmooth
        {
            get { return this._smooth; }
            set
            {
                if (this._smooth == value)
                {
                    return;
                }
                this._smooth = value;
                this.NotifyPropertyChanged("IsSmooth");
            }
        }

        /// <summary>
        /// Only this axis slot raises a change notification; assignments to SecondAxis are silent.
        /// </summary>
        internal Axis FirstAxis
        {
            get { return this._firstAxis; }
            set
            {
                this._firstAxis = value;
                this.NotifyPropertyChanged("FirstAxis");
            }
        }

        internal Axis SecondAxis
        {
            get { return _secondAxis; }
            set { _secondAxis = value; }
        }

        public ValueAxis ValueAxis
        {
            get
            {
                var axis = this.FirstAxis as ValueAxis;
                if (axis != null)
                {
                    return axis;
                }
                return this.SecondAxis as ValueAxis;
            }
        }

        [Obsolete]
        public Axis CategoryAxis
        {
            get { return HorizontalAxis; }
        }

        public Axis HorizontalAxis
        {
            get
            {
                // Only the first slot's position is checked: at the bottom or top it counts as
                // horizontal, otherwise the second slot is returned without checking its position.
                // With the constructor's layout this yields the category axis.
                var axis = FirstAxis;
                switch (axis.Position)
                {
                    case AxisPosition.Bottom:
                    case AxisPosition.Top:
                        return axis;
                    default:
                        return SecondAxis;
                }
            }
        }

        public Axis VerticalAxis
        {
            get
            {
                // Mirrors HorizontalAxis: the first slot counts as vertical only at the left or
                // right. With the constructor's layout the first slot is at the bottom, so the
                // value axis in the second slot is returned.
                var axis = FirstAxis;
                switch (axis.Position)
                {
                    case AxisPosition.Left:
                    case AxisPosition.Right:
                        return axis;
                    default:
                        return SecondAxis;
                }
            }
        }

        protected override void VerifyAxes()
        {
            // Re-pairs the crossing by orientation rather than by type, so it follows whichever
            // slots the position checks choose.
            HorizontalAxis.CrossAxis = VerticalAxis;
            VerticalAxis.CrossAxis = HorizontalAxis;
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext reader = context.Read("lineChart"))
            {
                ReadXmlBase(reader);

                // These assignments go through the property setters, so reading raises the same
                // change notifications as edits do; the element order here must match the
                // writer's.
                HiLowLines = reader.ReadOptionalElementAs<ChartLines>("hiLowLines");
                UpDownBars = reader.ReadOptionalElement<UpDownBars>("upDownBars");
                // false is the default passed to both the reader and the writer for marker and
                // smooth; keep the two sides equal.
                Marker = reader.ReadOptionalElementBooleanAttribute("marker", false);
                IsSmooth = reader.ReadOptionalElementBooleanAttribute("smooth", false);

                var axisResolver = ReadContextData.GetAxisResolver(context);

                // Once the resolver runs, the first axId fills FirstAxis and the second fills
                // SecondAxis; until then the constructor's axes stay in place.
                axisResolver.AddAction(
                    reader.ReadElementUIntegerAttribute("axId"),
                    axis =>
                        {
                            FirstAxis = axis;
                        });
                axisResolver.AddAction(
                    reader.ReadElementUIntegerAttribute("axId"),
                    axis =>
                        {
                            SecondAxis = axis;
                        });

                reader.WarnIf("crtExt");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var writer = context.Write("lineChart"))
            {
                WriteXmlBase(writer);

                writer.WriteOptionalElementAs(HiLowLines, "hiLowLines");
                writer.WriteOptionalElement(this.UpDownBars);
                writer.WriteOptionalElementBooleanAttribute("marker", this.Marker, false);
                writer.WriteOptionalElementBooleanAttribute("smooth", IsSmooth, false);
                writer.WriteElementUIntegerAttribute("axId", "val", this.FirstAxis.Id);
                writer.WriteElementUIntegerAttribute("axId", "val", this.SecondAxis.Id);

                writer.WarnIf("crtExt");
            }
        }

        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
        }
    }
}
