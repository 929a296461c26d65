/*
 * Matches a 4-bit value against either half of a byte. It prints itself so that a first and a
 * second nibble together read as one \x escape.
 */
namespace DataFilesConfig.DataSignature.SignatureElements
{
   using System;

   using Utils;

   internal class NibbleSignatureElement : ISignatureElement
   {
      private readonly Byte _nibble;

      private readonly Boolean _firstNibble;

      public NibbleSignatureElement(Byte nibble, Boolean firstNibble)
      {
         _firstNibble = firstNibble;
         _nibble = nibble;
      }

      #region ISignatureElement Members

      public Boolean TryMathch(Byte[] buffer, Int32 offset, Int32 bitOffset)
      {
         if(
            (bitOffset != 0) &&
            (bitOffset != 4))
         {
            throw new NotSupportedException();
         }

         Byte b = buffer[offset];

         // Bit offset 0 selects the high half and 4 the low half: for byte 0x4A these give 4 and
         // 10.
         if(bitOffset == 0)
         {
            b = (Byte)(b >> 4);
         }
         else
         {
            b = (Byte)(b & 0xf);
         }

         return (b == _nibble);
      }

      public int ElementBitsLength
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
            // Only the first of a pair carries the \x prefix, so values 4 and 10 print as \x4 and
            // A, together \x4A.
            if(_firstNibble)
            {
               return String.Format("\\x{0:X1}", _nibble);
            }

            return _nibble.ToString("X1");
         }
      }

      public ISignatureElement CloneDeep()
      {
         NibbleSignatureElement tmp = new NibbleSignatureElement(_nibble, _firstNibble);

         return tmp;
      }

      #endregion
   }
}
