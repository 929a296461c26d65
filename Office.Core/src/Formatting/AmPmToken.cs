/*
 * Clause token for the AM/PM marker; its code is "tt".
 */
namespace Office.Core.Formatting
{
    class AmPmToken : ClauseFormatToken
    {
        internal override string Code
        {
            get { return "tt"; }
        }
    }
}
