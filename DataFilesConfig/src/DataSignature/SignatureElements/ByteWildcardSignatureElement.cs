/*
 * Matches any single byte: TryMathch always succeeds, and the element always advances the match by
 * 8 bits.
 */
namespace DataFilesConfig.DataSignature.SignatureElements
{
   using System;

   using Utils;

   internal class ByteWildcardSignatureElement : ISignatureElement
   {
      #region ISignatureElement Members

      public Boolean TryMathch(Byte[] buffer, Int32 offset, Int32 bitOffset)
      {
         return true;
      }

      public Int32 ElementBitsLength
      {
         get
         {
            return 8;
         }
      }

      public String StringRepresentation
      {
         get
         {
            return "?";
         }
      }

      public ISignatureElement CloneDeep()
      {
         // The class has no fields, so handing back the same instance serves as a copy.
         return this;
      }

      #endregion
   }
}
