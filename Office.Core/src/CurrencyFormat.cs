/*
 * A number format that reports its category as Currency and passes its format code unchanged to
 * NumberFormat.
 */
namespace Office.Core
{
    public class CurrencyFormat : NumberFormat
    {
        public CurrencyFormat(string code)
            : base(code)
        {
        }

        public override FormatCategory Category
        {
            get { return FormatCategory.Currency; }
        }
    }
}
