/*
 * Supplies a fixed palette of ten WPF standard brushes in a set order, from Maroon to Purple.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Office.Core
{
   public static class StandardBrushes
   {
      public static List <Brush> All
      {
         get
         {
            // Each get builds a new list, so a caller may change it without affecting later calls,
            // though the Brush objects themselves are shared.
            return new List <Brush>
                   {
                     Brushes.Maroon,
                     Brushes.Red,
                     Brushes.Orange,
                     Brushes.Yellow,
                     Brushes.LightGreen,
                     Brushes.Green,
                     Brushes.LightBlue,
                     Brushes.Blue,
                     Brushes.DarkBlue,
                     Brushes.Purple,
                   };
         }
      }
   }
}
