/*
 * Token for a repeated fill character: Code is "*" followed by it ('-' gives "*-"), and Apply
 * passes it to FormatClause.AddRepeatFormatItem.
 */
using System;

namespace Office.Core.Formatting
{
   internal class RepeatToken : ClauseFormatToken
   {
      internal readonly Char Value;

      public RepeatToken( Char c )
      {      
         Value = c;
      }

      internal override void Apply( FormatClause result )
      {
         result.AddRepeatFormatItem( Value );
      }

      internal override String Code
      {
         get
         {
            return "*" + Value.ToString();
         }
      }      
   }
}
