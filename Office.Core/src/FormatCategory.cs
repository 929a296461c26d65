/*
 * Categories a number format can fall into; FormatParser.GetCategory returns one of these.
 */
namespace Office.Core
{
    public enum FormatCategory
    {
        General,
        Number,
        Currency,
        Accounting,
        Date,
        Time,
        Percent,
        Fraction,
        Scientific,
        Text,
        Special,
        Markup
    }
}
