/*
 * Stands for either half of a byte with any value: TryMathch always succeeds, each match advances
 * 4 bits, and CloneDeep copies only the first-half flag.
 */
namespace DataFilesConfig.DataSignature.SignatureElements
{
   using System;

   using Utils;

   internal class NibbleWildcardSignatureElement : ISignatureElement
   {
      private readonly Boolean _firstNibble;

      public NibbleWildcardSignatureElement(Boolean firstNibble)
      {
         _firstNibble = firstNibble;
      }

      #region ISignatureElement Members

      public Boolean TryMathch(Byte[] buffer, Int32 offset, Int32 bitOffset)
      {
         return true;
      }

      public Int32 ElementBitsLength
      {
         get
         {
            return 4;
         }
      }

      public String StringRepresentation
      {
         get
         {
            // Prints \x? for the first half and ? for the second, so a wildcard pair reads \x??.
            if(_firstNibble)
            {
               return @"\x?";
            }

            return "?";
         }
      }

      public ISignatureElement CloneDeep()
      {
         NibbleWildcardSignatureElement tmp = new NibbleWildcardSignatureElement(_firstNibble);

         return tmp;
      }

      #endregion
   }
}
