/*
 * Clause token for the "@" text placeholder. Applying it adds a standard format item whose code is
 * "{0}".
 */
namespace Office.Core.Formatting
{
    class ExplicitStringToken : ClauseFormatToken
    {
        internal override string Code
        {
            get { return "@"; }
        }

        internal override void Apply(FormatClause result)
        {
            result.AddStandardFormatItem("{0}");
        }
    }
}
