/*
 * Represents a 3-D pie chart with no axes: GetAxes yields nothing and VerifyAxes does nothing.
 * Reading and writing cover only the shared content inside a pie3DChart element.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class Pie3DChart : PieChartBase, I3DChart
    {
        /// <summary>
        /// Pie charts have no axes, so this function is a no-op.
        /// </summary>
        protected override void VerifyAxes()
        {
            
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (var reader = context.Read("pie3DChart"))
            {
                ReadXmlBase(reader);

                reader.WarnIf("crtExt");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (var writer = context.Write("pie3DChart"))
            {
                WriteXmlBase(writer);

                writer.WarnIf("crtExt");
            }
        }

        internal override IEnumerable<Axis> GetAxes()
        {
            // Yields an empty sequence, so code that walks a chart's axes skips this chart rather
            // than meeting a null.
            yield break;
        }
    }
}
