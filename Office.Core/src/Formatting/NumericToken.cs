/*
 * NumericToken keeps its code string in Value. Applying it adds a standard item in which every "?"
 * becomes "#". IncreaseDecimal repeats the last character, so "0.0" becomes "0.00". GeneralToken
 * has the fixed code "General".
 */
using System;

namespace Office.Core.Formatting
{
    class NumericToken : ClauseFormatToken
    {
        internal string Value;

        internal override void Apply(FormatClause result)
        {
            result.AddStandardFormatItem(Code.Replace('?', '#'));
        }

        internal char Last
        {
            get { return Value[Value.Length - 1]; }
        }

        internal override string Code
        {
            get { return Value; }
        }

        public NumericToken(string c)
        {
            this.Value = c;
        }

        internal void IncreaseDecimal()
        {
            Value += Last;
        }
    }

    class GeneralToken : FormatToken
    {
        public override int Length
        {
            get { return "General".Length; }
        }

        internal override string Code
        {
            get { return "General"; }
        }
    }
}
