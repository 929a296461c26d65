/*
 * Models a scatter chart with two value axes, its series and its data labels, and moves it to and
 * from a "scatterChart" element. The series collection is created the first time it is used.
 * HorizontalAxis and VerticalAxis are worked out from FirstAxis.Position alone, and VerifyAxes
 * links the two as each other's cross axis. On read, the two axId values go to the axis resolver
 * with callbacks that replace FirstAxis and SecondAxis. On write, their ids go out in the same
 * order.
 */
using System.Collections.ObjectModel;

using Office.Core.Serialization;
using System.Collections.Generic;

namespace Office.Chart
{
    public class ScatterChart : ChartBase, IDataLabelsOwner
    {
        /// <summary>
        /// With these defaults FirstAxis is Left and SecondAxis is Bottom, so VerticalAxis gives
        /// FirstAxis and HorizontalAxis gives SecondAxis.
        /// </summary>
        ValueAxis _firstAxis = NewAxis(AxisPosition.Left);
        ValueAxis _secondAxis = NewAxis(AxisPosition.Bottom);

        static ValueAxis NewAxis(AxisPosition p)
        {
            return new ValueAxis() { Position = p };
        }

        /// <summary>
        /// A new chart starts as LineMarker, but a read with no scatterStyle element sets Marker.
        /// </summary>
        ScatterStyle scatterStyle = ScatterStyle.LineMarker;
        public ScatterStyle ScatterStyle
        {
            get { return scatterStyle; }
            set { scatterStyle = value; NotifyPropertyChanged("ScatterStyle"); }
        }

        bool varyColors;

        public bool VaryColors
        {
            get { return varyColors; }
            set { varyColors = value; NotifyPropertyChanged("VaryColors"); }
        }

        ObservableCollection<ScatterSeries> _series;

        public ObservableCollection<ScatterSeries> Series
        {
            get
            {
                // Built on first access through the base class, so any code that goes through
                // Series, including the Clear in ReadXmlCore, never sees null.
                if (_series == null)
                    _series = CreateSeriesCollection<ScatterSeries>();
                return _series;
            }
        }
        internal ValueAxis FirstAxis
        {
            get { return _firstAxis; }
            set { _firstAxis = value; }
        }

        internal ValueAxis SecondAxis
        {
            get { return _secondAxis; }
            set { _secondAxis = value; }
        }

        public ValueAxis HorizontalAxis
        {
            get
            {
                // Only Bottom or Top puts FirstAxis on the horizontal. With FirstAxis at Left or
                // Right, HorizontalAxis is SecondAxis.
                switch (FirstAxis.Position)
                {
                    case AxisPosition.Bottom:
                    case AxisPosition.Top:
                        return FirstAxis;
                    case AxisPosition.Left:
                    default:
                        return SecondAxis;
                }
            }
        }

        public ValueAxis VerticalAxis
        {
            get
            {
                // Left or Right makes FirstAxis the vertical one. At Top or Bottom, VerticalAxis
                // is SecondAxis. A Position other than these four makes both properties return
                // SecondAxis.
                switch (FirstAxis.Position)
                {
                    case AxisPosition.Left:
                    case AxisPosition.Right:
                        return FirstAxis;
                    case AxisPosition.Top:
                    default:
                        return SecondAxis;
                }
            }
        }

        DataLabels dlbls;

        public DataLabels DataLabels
        {
            get { return dlbls; }
            set { dlbls = value; NotifyPropertyChanged("DataLabels"); }
        }

        protected override void VerifyAxes()
        {
            // Both sides are worked out from the current FirstAxis.Position, so the links follow
            // whatever positions the axes have at the time of the call.
            VerticalAxis.CrossAxis = HorizontalAxis;
            HorizontalAxis.CrossAxis = VerticalAxis;

        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext r = context.Read("scatterChart"))
            {
                ScatterStyle = r.ReadOptionalElementEnumAttribute("scatterStyle", "val", ScatterStyle.Marker, ScatterStyle.Marker);
                VaryColors = ChartHelper.ReadVaryColors(r);
                Series.Clear();
                while (r.ReaderLocalName == "ser")
                {
                    // ScatterSeries.ReadXmlCore opens the "ser" element itself, so this loop only
                    // checks the name and moves on once the series is consumed.
                    var ser = new ScatterSeries();
                    ser.ReadXmlCore(r);
                    Series.Add(ser);
                }
                DataLabels = r.ReadOptionalElement<DataLabels>("dLbls");
                var axisResolver = ReadContextData.GetAxisResolver(r);
                // The resolved axis is cast to ValueAxis, so an id that resolves to another axis
                // type throws InvalidCastException when the callback runs.
                axisResolver.AddAction(r.ReadElementUIntegerAttribute("axId"), a => FirstAxis = (ValueAxis)a);
                axisResolver.AddAction(r.ReadElementUIntegerAttribute("axId"), a => SecondAxis = (ValueAxis)a);
                r.WarnIf("ext");
            }
        }



        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext w = context.Write("scatterChart"))
            {
                w.WriteOptionalElementEnumAttribute("scatterStyle", "val", ScatterStyle, ScatterStyle.Marker, ScatterStyle.Marker);
                ChartHelper.WriteVaryColors(w, VaryColors);
                foreach (var ser in Series)
                    w.WriteElement(ser);
                w.WriteOptionalElement(DataLabels);
                // The ids are written FirstAxis then SecondAxis, the order in which ReadXmlCore
                // assigns them back.
                w.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
                w.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
                w.WarnIf("ext");
            }

        }

        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
        }
    }
}
