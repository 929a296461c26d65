/*
 * Text number format. Analyze turns the token list into a composite format string, which
 * GetFormattedValue then applies, so Analyze must run first.
 */
using System;
using System.Collections.Generic;

namespace Office.Core
{
   public class TextFormat : Format
   {
      public TextFormat(String code)
      : base( code )
      {}

      public override Object GetFormattedValue( Object o, IFormatValueConverter converter )
      {
         if ( o == null )
         {
            return String.Empty;
         }
         // String.Format fills every {0} with the value, and null yields an empty string.
         return String.Format( _stringCode, o );
      }

      public override Boolean CanFormat( Object o )
      {
         return true;
      }

      internal override void Analyze( List <Formatting.FormatToken> list )
      {
         _stringCode = "";
         // An ExplicitStringToken becomes "{0}", a clause token adds its Code, and other tokens
         // are dropped. For example, [explicit, clause "x"] gives "{0}x".
         foreach( var token in list )
         {
            if ( token is Formatting.ExplicitStringToken )
            {
               _stringCode += "{0}";
            }
            else if ( token is Formatting.ClauseFormatToken )
            {
               _stringCode += token.Code;
            }
         }
      }

      public override FormatCategory Category
      {
         get
         {
            return FormatCategory.Text;
         }
      }

      private String _stringCode;
   }
}
