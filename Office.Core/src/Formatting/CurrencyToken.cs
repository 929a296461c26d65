/*
 * Carries a currency text, and its Code returns exactly the string it was built with.
 */
using System;

namespace Office.Core.Formatting
{
   internal class CurrencyToken : ClauseFormatToken
   {
      public readonly String Value;

      public CurrencyToken( String value )
      {
         Value = value;
      }

      internal override String Code
      {
         get
         {
            return Value;
         }
      }
   }
}
