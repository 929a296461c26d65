/*
 * Token for one date or time part. Code can force the letter case through _forceMinute, and
 * DatePart classifies the token by its first letter.
 */
using System;

namespace Office.Core.Formatting
{
   internal sealed class DateTimeToken : ClauseFormatToken
   {
      public readonly String Value;
      internal Boolean? _forceMinute;

      public DateTimeToken ( String v )
      {
         Value = v;
      }

      internal override String Code
      {
         get
         {
            // With no value Code returns Value as given. True lowercases it ("M" becomes "m"), and
            // false uppercases it.
            if ( _forceMinute == null )
            {
               return Value;
            }
            else if ( _forceMinute == true )
            {
               return Value.ToLower();
            }
            else
            {
               return Value.ToUpper();
            }
         }
      }

      internal Boolean? DatePart
      {
         get
         {
            // d and y mean a date part and h and s a time part. An m is left open (null), since it
            // can stand for month or minute.
            switch ( Value.ToLower()[0] )
            {
               case 'd':
               case 'y':
                  return true;
               case 'h':
               case 's':
                  return false;
               case 'm':
                  return null;
               default:
                  throw new NotSupportedException();
            }
         }
      }
   }
}
