/*
 * Matches one byte against a stored character and prints it back in the escaped form the signature
 * parser reads.
 */
namespace DataFilesConfig.DataSignature.SignatureElements
{
   using System;

   using Utils;

   internal class AsciiCharacterSignatureElement : ISignatureElement
   {
      private readonly Char _character;

      public AsciiCharacterSignatureElement(Char character)
      {
         _character = character;
      }

      #region ISignatureElement Members

      /// <summary>
      /// Compares the character code with the byte at offset; it needs a byte-aligned position and
      /// otherwise throws NotSupportedException, which MatchSignature catches as no match.
      /// </summary>
      public Boolean TryMathch(Byte[] buffer, Int32 offset, Int32 bitOffset)
      {
         if(bitOffset != 0)
         {
            throw new NotSupportedException();
         }

         return (_character == buffer[offset]);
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
            // Backslash and '?' are escaped so the output parses back to a literal character
            // instead of an escape start or a wildcard.
            if(_character == '\\')
            {
               return "\\\\";
            }
            else if(_character == '?')
            {
               return "\\?";
            }

            return _character.ToString();
         }
      }

      public ISignatureElement CloneDeep()
      {
         AsciiCharacterSignatureElement tmp = new AsciiCharacterSignatureElement(_character);

         return tmp;
      }

      #endregion
   }
}
