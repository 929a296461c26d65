/*
 * Holds a fixed integer and yields it as this token's code text.
 */
namespace Office.Core.Formatting
{
    class IntegerToken : ClauseFormatToken
    {
        public readonly int Value;

        public IntegerToken(int i)
        {
            Value = i;
        }

        /// <summary>
        /// Rebuilt on each read from the readonly Value, so it never changes.
        /// </summary>
        internal override string Code { get { return Value.ToString(); } }
    }
}
