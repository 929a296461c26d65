/*
 * Holds the data and formatting of one bubble series and moves it to and from a "ser" element.
 * Setters raise a change notification named after the property, while DataPoints and TrendLines
 * are fixed collections that are filled in place. ReadXmlCore and WriteXmlCore handle the children
 * in the same fixed order: base content, invertIfNegative, dPt, dLbls, trendline, two errBars,
 * xVal, yVal, bubbleSize, bubble3D. The reader depends on that order, because each step looks only
 * at the element the reader is on now.
 */
using System.Collections.ObjectModel;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class BubbleSeries : Series, IDataPointOwner
    {
        /// <summary>
        /// The list is readonly. A read clears and refills it instead of replacing it, so a
        /// reference taken from DataPoints stays attached to this series.
        /// </summary>
        readonly DataPoints dPt = new DataPoints();

        bool invertIfNegative;

        public bool InvertIfNegative
        {
            get { return invertIfNegative; }
            set { invertIfNegative = value; NotifyPropertyChanged("InvertIfNegative"); }
        }

        readonly ObservableCollection<TrendLine> trendLines = new ObservableCollection<TrendLine>();

        public ObservableCollection<TrendLine> TrendLines
        {
            get { return trendLines; }
        }

        DataSource xValues;

        public DataSource XValues
        {
            get { return xValues; }
            set { xValues = value; NotifyPropertyChanged("XValues"); }
        }

        NumericDataSource yValues;

        public NumericDataSource YValues
        {
            get { return yValues; }
            set { yValues = value; NotifyPropertyChanged("YValues"); }
        }

        NumericDataSource bubbleSize;

        public NumericDataSource BubbleSize
        {
            get { return bubbleSize; }
            set { bubbleSize = value; NotifyPropertyChanged("BubbleSize"); }
        }

        bool? bubble3D;

        public bool? Bubble3D
        {
            get { return bubble3D; }
            set { bubble3D = value; NotifyPropertyChanged("Bubble3D"); }
        }

        public DataPoints DataPoints
        {
            get { return dPt; }
        }

        ErrorBars _errorsBars1;

        public ErrorBars ErrorBars1
        {
            get { return _errorsBars1; }
            set { _errorsBars1 = value; NotifyPropertyChanged("ErrorBars1"); }
        }

        ErrorBars _errorBars2;

        public ErrorBars ErrorBars2
        {
            get { return _errorBars2; }
            set { _errorBars2 = value; NotifyPropertyChanged("ErrorBars2"); }
        }

        DataLabels dlbls;

        public DataLabels DataLabels
        {
            get { return dlbls; }
            set { dlbls = value; NotifyPropertyChanged("DataLabels"); }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext r = context.Read("ser"))
            {
                ReadXmlBase(r);
                // This assigns the field directly, so no InvertIfNegative notification is raised
                // during a read.
                invertIfNegative = r.ReadOptionalElementBooleanAttribute("invertIfNegative", "val", false, true);
                DataPoints.Clear();
                // Takes dPt elements while they come one after another and stops at the first
                // element with another name. Data points must therefore be adjacent and come
                // before dLbls.
                while (r.ReaderLocalName == "dPt")
                {
                    DataPoints.Add(r.ReadElement<DataPoint>());
                }
                DataLabels = r.ReadOptionalElement<DataLabels>("dLbls");

                // Unlike DataPoints, the trend line collection is not cleared here, so the
                // elements read are added after any existing entries.
                while (r.ReaderLocalName == "trendline")
                {
                    trendLines.Add(r.ReadElement<TrendLine>());
                }

                // Two reads of the same name in a row: the first errBars element fills ErrorBars1,
                // and a second one that follows it directly fills ErrorBars2.
                ErrorBars1 = r.ReadOptionalElement<ErrorBars>("errBars");
                ErrorBars2 = r.ReadOptionalElement<ErrorBars>("errBars");
                XValues = DataSource.ReadOptionalDataSource("xVal", r);
                // yVal uses the non-optional reader, while xVal and bubbleSize on either side use
                // the optional ones.
                YValues = NumericDataSource.ReadNumericDataSource("yVal", r);
                BubbleSize = NumericDataSource.ReadOptionalNumericDataSource("bubbleSize", r);
                Bubble3D = r.ReadOptionalElementBooleanAttribute("bubble3D");

                r.WarnIf("ext");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext w = context.Write("ser"))
            {
                WriteXmlBase(w);
                // This comes directly after the base content so that the write order matches what
                // ReadXmlCore expects.
                w.WriteOptionalElementBooleanAttribute("invertIfNegative", InvertIfNegative);
                // Data points are written out in order, ahead of the data labels.
                foreach (var dataPoint in DataPoints)
                {
                    w.WriteElement(dataPoint);
                }
                w.WriteOptionalElement(DataLabels);
                // Trend lines go out after DataLabels and before the error bars, in the position
                // the reader looks for them.
                foreach (var trendLine in trendLines)
                {
                    w.WriteElement(trendLine);
                }
                w.WriteOptionalElement(ErrorBars1);
                w.WriteOptionalElement(ErrorBars2);
                WriteOptionalNumericDataSource("xVal", XValues, w);
                WriteOptionalNumericDataSource("yVal", YValues, w);
                WriteOptionalNumericDataSource("bubbleSize", BubbleSize, w);
                w.WriteOptionalElementBooleanAttribute("bubble3D", Bubble3D);
                w.WarnIf("ext");
            }
        }
    }
}
