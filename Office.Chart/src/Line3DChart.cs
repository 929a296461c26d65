/*
 * Models a 3-D line chart with three axes and moves it to and from a "line3DChart" element. The
 * constructor builds a left value axis, a category axis and a series axis, and links their cross
 * axes. On read, the three axId values are registered with the read's axis resolver together with
 * callbacks that assign FirstAxis, SecondAxis and ThirdAxis. On write, the current axes' ids go
 * out in the same first, second, third order. GetAxes yields the same order, and VerticalAxis
 * searches in it.
 */
using System.Collections.Generic;
using Office.Core.Serialization;
using System.Linq;

namespace Office.Chart
{
    public class Line3DChart : LineChartBase, I3DChart
    {
        public Line3DChart()
        {
            FirstAxis = new ValueAxis() { Position = AxisPosition.Left };
            SecondAxis = new CategoryAxis();
            ThirdAxis = new SeriesAxis();
            // FirstAxis and ThirdAxis both cross SecondAxis, and SecondAxis crosses FirstAxis.
            FirstAxis.CrossAxis = SecondAxis;
            SecondAxis.CrossAxis = FirstAxis;
            ThirdAxis.CrossAxis = SecondAxis;
        }
        public Axis VerticalAxis
        {
            // Returns the first axis in GetAxes order whose Position is Left or Right, or null if
            // none is. With the constructor's axes this is FirstAxis, which is placed Left.
            get { return GetAxes().FirstOrDefault(a => a.Position == AxisPosition.Left || a.Position == AxisPosition.Right); }
        }

        Axis _thirdAxis;

        public Axis ThirdAxis
        {
            get { return _thirdAxis; }
            set { _thirdAxis = value; }
        }
        Axis _secondAxis;

        public Axis SecondAxis
        {
            get { return _secondAxis; }
            set { _secondAxis = value; }
        }

        Axis _firstAxid;

        public Axis FirstAxis
        {
            get { return _firstAxid; }
            set { _firstAxid = value; }
        }

        /// <summary>
        /// 150 is both the starting value and the default that read and write use for gapDepth.
        /// </summary>
        int _gapDepth = 150;

        public int GapDepth
        {
            get { return _gapDepth; }
            set { _gapDepth = value; }
        }
        /// <summary>
        /// Left empty, so this chart changes no axis links here.
        /// </summary>
        protected override void VerifyAxes()
        {
        }

        #region IOfficeXmlSerializable Members

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext r = context.Read("line3DChart"))
            {
                ReadXmlBase(r);
                GapDepth = r.ReadOptionalElementIntegerAttribute("gapDepth", 150);
                // These lambdas are registered with the resolver, not called here. Each axId is
                // matched by position: the first to FirstAxis, the second to SecondAxis, the third
                // to ThirdAxis.
                var axisResolver = ReadContextData.GetAxisResolver(r);
                axisResolver.AddAction(r.ReadElementUIntegerAttribute("axId"), a => FirstAxis = a);
                axisResolver.AddAction(r.ReadElementUIntegerAttribute("axId"), a => SecondAxis = a);
                axisResolver.AddAction(r.ReadElementUIntegerAttribute("axId"), a => ThirdAxis = a);
                Extension = r.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext w = context.Write("line3DChart"))
            {
                WriteXmlBase(w);
                w.WriteOptionalElementIntegerAttribute("gapDepth", GapDepth, 150);
                // All three axes must be non-null, because a null axis throws
                // NullReferenceException when its Id is read.
                w.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
                w.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
                w.WriteElementUIntegerAttribute("axId", ThirdAxis.Id);
                w.WriteOptionalElement(Extension);
            }
        }


        #endregion

        /// <summary>
        /// The order here is fixed, and VerticalAxis depends on it when it picks the first vertical
        /// axis.
        /// </summary>
        internal override IEnumerable<Axis> GetAxes()
        {
            yield return FirstAxis;
            yield return SecondAxis;
            yield return ThirdAxis;
        }
    }
}
