/*
 * Holds a signature definition as plain settable values: an active flag, a name, header and footer
 * strings, and maximum header and footer offsets as integers.
 */
namespace DataFilesConfig
{
   public class Signature
   {
      public bool Active
      {
         get;
         set;
      }

      public string Name
      {
         get;
         set;
      }

      public string Header
      {
         get;
         set;
      }

      public string Footer
      {
         get;
         set;
      }

      public int MaxHeaderOffset
      {
         get;
         set;
      }

      public int MaxFooterOffset
      {
         get;
         set;
      }
   }
}
