/*
 * A stock chart made of three or four line series, optional data labels, drop lines, high-low
 * lines and up-down bars, and two axes, serialized as one stockChart element. ReadXmlCore fills
 * the series and optional parts in element order. It knows the axes only by id, so it registers
 * one action per id with the axis resolver taken from the read context, and each action assigns an
 * axis property when given an Axis. WriteXmlCore emits the same sequence, and GetAxes returns both
 * axes.
 */
using System.Collections.Generic;
using System.Collections;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class StockChart : ChartBase, IDataLabelsOwner
    {
        #region Properties
        #region FirstLineSeries
        ///<summary>
        /// Gets or sets the Chart line series for this stock chart
        ///</summary>
        public LineSeries FirstLineSeries
        {
            get { return this.firstLineSeries; }
            set
            {
                this.firstLineSeries = value;
                NotifyPropertyChanged("FirstLineSeries");
            }
        }
        private LineSeries firstLineSeries;
        #endregion
        #region SecondLineSeries
        ///<summary>
        /// Gets or sets the Chart line series for this stock chart
        ///</summary>
        public LineSeries SecondLineSeries
        {
            get { return this.secondLineSeries; }
            set
            {
                this.secondLineSeries = value;
                NotifyPropertyChanged("SecondLineSeries");
            }
        }
        private LineSeries secondLineSeries;
        #endregion        
        #region ThirdLineSeries
        ///<summary>
        /// Gets or sets the Chart line series for this stock chart
        ///</summary>
        public LineSeries ThirdLineSeries
        {
            get { return this.thirdLineSeries; }
            set
            {
                this.thirdLineSeries = value;
                NotifyPropertyChanged("ThirdLineSeries");
            }
        }
        private LineSeries thirdLineSeries;
        #endregion
        #region FourthLineSeries
        ///<summary>
        /// Gets or sets the Chart line series for this stock chart
        ///</summary>
        public LineSeries FourthLineSeries
        {
            get { return this.fourthLineSeries; }
            set
            {
                this.fourthLineSeries = value;
                NotifyPropertyChanged("FourthLineSeries");
            }
        }
        private LineSeries fourthLineSeries;
        #endregion
        #region FirstAxis
        /// <summary>
        /// Unlike the series and line properties, the axis setters raise no change notification.
        /// </summary>
        public Axis FirstAxis
        {
            get { return this.firstAxis; }
            set { this.firstAxis = value; }
        }
        private Axis firstAxis;
        #endregion
        #region SecondAxis
        public Axis SecondAxis
        {
            get { return this.secondAxis; }
            set { this.secondAxis = value; }
        }
        private Axis secondAxis;
        #endregion
        #region DropLines
        public ChartLines DropLines
        {
            get { return this.dropLines; }
            set
            {
                this.dropLines = value;
                NotifyPropertyChanged("DropLines");
            }
        }
        private ChartLines dropLines;
        #endregion
        #region HighLowLines
        ///<summary>
        /// Gets or sets the high low lines.
        ///</summary>
        public ChartLines HighLowLines
        {
            get { return this.hiLowLines; }
            set
            {
                this.hiLowLines = value;
                NotifyPropertyChanged("HighLowLines");
            }
        }
        private ChartLines hiLowLines;
        #endregion
        #region UpDownBars
        public UpDownBars UpDownBars
        {
            get { return this.upDownBars; }
            set
            {
                this.upDownBars = value;
                NotifyPropertyChanged("UpDownBars");
            }
        }
        private UpDownBars upDownBars;
        #endregion
        #region DataLabels
        ///<summary>
        /// Gets or sets the Data labels of the series.
        ///</summary>
        public DataLabels DataLabels
        {
            get { return this.dlbls; }
            set
            {
                dlbls = value;
                NotifyPropertyChanged("DataLabels");
            }
        }
        private DataLabels dlbls;
        #endregion 
        #endregion 
        /// <summary>
        /// Overridden with an empty body, so this chart type adds no axis checks of its own.
        /// </summary>
        protected override void VerifyAxes()
        {
        }
        #region Read/Write members
        internal override void ReadXmlCore(ReadContext context)
        {
            using (var stockChartContext = context.Read("stockChart"))
            {
                // Each series is assigned before it is read, so the setter's notification fires
                // for a still empty object; each ReadXmlCore call consumes one series from the
                // stockChart context in turn, and the first three are read unconditionally.
                this.FirstLineSeries = new LineSeries();
                this.FirstLineSeries.ReadXmlCore(stockChartContext);
                this.SecondLineSeries = new LineSeries();
                this.SecondLineSeries.ReadXmlCore(stockChartContext);
                this.ThirdLineSeries = new LineSeries();
                this.ThirdLineSeries.ReadXmlCore(stockChartContext);
                // The fourth series is read only when the reader sits on another ser element;
                // otherwise FourthLineSeries is set to null, so a chart that held four series
                // before reading does not keep the old one.
                if (stockChartContext.ReaderLocalName == "ser")
                {
                    this.FourthLineSeries = new LineSeries();
                    this.FourthLineSeries.ReadXmlCore(stockChartContext);
                }
                else
                    this.FourthLineSeries = null;
                // The optional parts are read in the fixed order dLbls, dropLines, hiLowLines,
                // upDownBars; dropLines and hiLowLines share the ChartLines type, so they are read
                // by explicit name.
                this.DataLabels = stockChartContext.ReadOptionalElement<DataLabels>("dLbls");
                this.DropLines = stockChartContext.ReadOptionalElementAs<ChartLines>("dropLines");
                this.HighLowLines = stockChartContext.ReadOptionalElementAs<ChartLines>("hiLowLines");
                this.UpDownBars = stockChartContext.ReadOptionalElement<UpDownBars>("upDownBars");        
                // The two axId elements are read in order: the first id's action assigns FirstAxis
                // and the second's assigns SecondAxis, so swapping these lines would swap the
                // axes.
                AxisResolver r = ReadContextData.GetAxisResolver(stockChartContext);
                r.AddAction(stockChartContext.ReadElementUIntegerAttribute("axId"), (Axis a) => { this.FirstAxis = a; });
                r.AddAction(stockChartContext.ReadElementUIntegerAttribute("axId"), (Axis a) => { this.SecondAxis = a; });
                stockChartContext.WarnIf("ext");
            }
        }
        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext stockChartContext = context.Write("stockChart"))
            {
                // Writes the same sequence ReadXmlCore reads: three series, an optional fourth,
                // the optional parts, then both axis ids.
                stockChartContext.WriteElement(FirstLineSeries);
                stockChartContext.WriteElement(SecondLineSeries);
                stockChartContext.WriteElement(ThirdLineSeries);
			    stockChartContext.WriteOptionalElement(FourthLineSeries);
                stockChartContext.WriteOptionalElement(this.DataLabels);
                stockChartContext.WriteOptionalElementAs(DropLines, "dropLines");
                stockChartContext.WriteOptionalElementAs(HighLowLines, "hiLowLines");
			    stockChartContext.WriteOptionalElement(this.UpDownBars);
                // FirstAxis and SecondAxis must be set before writing, since their Id is read
                // directly; the order here matches the action order in ReadXmlCore, so each axis
                // comes back to the same property.
                stockChartContext.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
			    stockChartContext.WriteElementUIntegerAttribute("axId", SecondAxis.Id);				
			    stockChartContext.WarnIf("ext");
			}			
		}
        /// <summary>
        /// Yields FirstAxis then SecondAxis, the same order their ids are written in; a null axis
        /// is yielded as null.
        /// </summary>
        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
        }        
        #endregion
    }
}
