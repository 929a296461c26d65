using Office.Core;
using Office.Core.Serialization;
using System.Collections.Generic;

namespace Office.Chart
{
    public class PieChart : PieChartBase
    {
        /// <summary>
        /// Backing store for FirstSliceAngle; no range check is applied to it.
        /// </summary>
        int firstSliceAngle;

        public int FirstSliceAngle
        {
            get { return firstSliceAngle; }
            set
            {
                firstSliceAngle = value;
                // Raised on every assignment, including when the value is unchanged and when
                // ReadXmlCore loads it.
                NotifyPropertyChanged("FirstSliceAngle");
            }
        }

        /// <summary>
        /// Left empty: GetAxes yields no axes, so there is nothing to check.
        /// </summary>
        protected override void VerifyAxes()
        {
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext readContext = context.Read("pieChart"))
            {
                // Base content is handled first so that firstSliceAng and extLst follow it,
                // matching the order WriteXmlCore uses.
                ReadXmlBase(readContext);

                // Falls back to 0 as the default.
                FirstSliceAngle = readContext.ReadOptionalElementIntegerAttribute("firstSliceAng", 0);

                Extension = readContext.ReadOptionalElement<ExtensionElement>("extLst");               
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext pieChart = context.Write("pieChart"))
            {
                WriteXmlBase(pieChart);

                // Uses the same default of 0 as the read side.
                pieChart.WriteOptionalElementIntegerAttribute("firstSliceAng", FirstSliceAngle, 0);

                pieChart.WriteOptionalElement((IOfficeXmlSerializable)Extension);
            }
        }        

        internal override IEnumerable<Axis> GetAxes()
        {
            // Yields an empty sequence rather than null.
            yield break;
        }
    }
}
