using Office.Core.Serialization;

namespace Office.Chart
{
    static class ChartHelper
    {

        /// <summary>
        /// A missing varyColors element reads as false.
        /// </summary>
        public static bool ReadVaryColors(this ReadContext context)
        {
            return context.ReadOptionalElementBooleanAttribute("varyColors", false, false);
        }

        public static void WriteVaryColors(this WriteContext context, bool varyColors)
        {
            context.WriteOptionalElementBooleanAttribute("varyColors", varyColors);
        }

        /// <summary>
        /// The axis resolver of the read, as ReadContextData.GetAxisResolver gives it.
        /// </summary>
        internal static AxisResolver GetAxisResolver(this ReadContext context)
        {
            return ReadContextData.GetAxisResolver(context);
        }

        /// <summary>
        /// The reference factory of the read, as ReadContextData.GetReferenceFactory gives it.
        /// </summary>
        internal static IReferenceFactory GetReferenceFactory(this ReadContext context)
        {
            return ReadContextData.GetReferenceFactory(context);
        }
    }
}
