/*
 * Identifier written in single quotes; ToString doubles each quote inside, so it's becomes
 * 'it''s'.
 */
namespace Office.Spreadsheet.Parsing
{
    internal class SingleQuoteIdentifier : IdentifierBase
    {
        public SingleQuoteIdentifier(string s) : base(s) { }
        public override string ToString()
        {
            string escaped = Value.Replace("'", "''");
            return "'" + escaped + "'";
        }
    }
}
