/*
 * Format token that carries a color. Apply copies it into FormatClause.color, and Code maps
 * exactly eight WPF named colors to lowercase names. Any other value throws NotSupportedException.
 */
using System;
using System.Windows.Media;

namespace Office.Core.Formatting
{
   internal class ColorToken : ClauseFormatToken
   {
      public readonly Color Value;

      public ColorToken( Color c )
      {
         Value = c;
      }

      internal override void Apply( FormatClause result )
      {
         result.color = Value;
      }

      internal override String Code
      {
         get
         {
            // Colors compare by exact value, so Colors.Aqua, which has the same value as Cyan,
            // yields "cyan". Colors.Lime (#FF00FF00) throws, since Colors.Green is #FF008000.
            if ( Value == Colors.Red )
            {
               return "red";
            }

            if ( Value == Colors.Black )
            {
               return "black";
            }

            if ( Value == Colors.Blue )
            {
               return "blue";
            }

            if ( Value == Colors.Cyan )
            {
               return "cyan";
            }

            if ( Value == Colors.Green )
            {
               return "green";
            }

            if ( Value == Colors.Magenta )
            {
               return "magenta";
            }

            if ( Value == Colors.White )
            {
               return "white";
            }

            if ( Value == Colors.Yellow )
            {
               return "yellow";
            }

            throw new NotSupportedException();
         }
      }
   }
}
