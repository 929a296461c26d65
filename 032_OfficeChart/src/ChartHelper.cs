using Office.Core.Serialization;

namespace Office.Chart
{
    class ChartHelper
    {

        /// <summary>
        /// A missing varyColors element reads as false.
        /// </summary>
        public static bool ReadVaryColors(ReadContext context)
        {
            return context.ReadOptionalElementBooleanAttribute("varyColors", false, false);
        }

        public static void WriteVaryColors(WriteContext context, bool varyColors)
        {
            context.WriteOptionalElementBooleanAttribute("varyColors", varyColors);
        }
    }
}
