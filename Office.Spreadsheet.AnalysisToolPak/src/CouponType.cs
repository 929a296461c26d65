/*
 * Wraps the coupon Frequency whose integer value ConstantDateBasis.CoupDays divides the year
 * length by.
 */
namespace Office.Spreadsheet.AnalysisToolPak
{
    class CouponType
    {
        public Frequency Frequency;
        public CouponType(Frequency f)
        {
            this.Frequency = f;
        }
    }
}
