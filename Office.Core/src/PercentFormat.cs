/*
 * A NumberFormat that changes only the category it reports to Percent, leaving code handling to
 * the base.
 */
namespace Office.Core
{
   public class PercentFormat : NumberFormat
   {
      public PercentFormat ( string code ) : base ( code ) {}

      public override FormatCategory Category
      {
         get
         {
            return FormatCategory.Percent;
         }
      }
   }
}
