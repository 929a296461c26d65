/*
 * Token for "_" followed by one character, so it always spans two characters. Applying it adds an
 * invisible format item built from that character.
 */
namespace Office.Core.Formatting
{
    class InvisibleToken : ClauseFormatToken
    {
        internal readonly char Value;

        public InvisibleToken(char c)
        {
            this.Value = c;
        }

        internal override void Apply(FormatClause result)
        {
            result.AddInvisibleFormatItem(Value.ToString());
        }

        public override int Length
        {
            get { return 2; }
        }

        internal override string Code
        {
            get
            {
                return "_" + Value;
            }
        }
    }
}
