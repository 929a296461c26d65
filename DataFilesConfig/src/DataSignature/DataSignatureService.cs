/*
 * Turns signature strings into lists of bit-sized match elements and tests streams against a
 * header and footer signature. AssembleSignature and CheckSignature both run
 * AssembleSignatureInternal, which fills an element collection or, given null, only validates; a
 * negative return means the whole string parsed. MatchSignature converts header and footer sizes
 * to bytes and scans forward from the stream start for the header. It then scans backwards from
 * the stream end for the footer. At each candidate position it reads a buffer and hands it to
 * MatchSignatureInternal, which walks the elements with a running byte and bit position.
 */
namespace DataFilesConfig.DataSignature
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Text;

   using Services.Logger;

   using Utils.Data;

   using DataFilesConfig.DataSignature.SignatureElements;

   using Resources = Common.Resources.ResourceService;

   public static class DataSignatureService
   {
      /// <summary>
      /// Written in the escape syntax that AssembleSignatureInternal parses, so each \x pair
      /// becomes two nibble elements, 16 bits in all; the footer below is built the same way.
      /// </summary>
      private const String DEFAULT_HEADER = "\\xDE\\xAD";     // "\xDE\xAD";

      private const String DEFAULT_FOOTER = "\\xBE\\xEF";     // "\xBE\xEF";

      /// <summary>
      /// A zero maximum offset is raised to 1 in MatchSignature, so the defaults test only the
      /// single position at the very start or very end of the stream.
      /// </summary>
      private const Int32 DEFAULT_HEADER_OFFSET = 0;

      private const Int32 DEFAULT_FOOTER_OFFSET = 0;

      /// <summary>
      /// Buffer size for the streams that MatchSignature reads, a few bytes at a time.
      /// </summary>
      public const Int32 MaxMatchLength = 4096;

      /// <summary>
      /// Default Data Signature descriptor name
      /// </summary>
      private static readonly String DEFAULT_DESCRIPTOR_NAME =
         Resources.GetString("GlobalUnnamed");

      #region static interface

      /// <summary>
      /// Creates new Data Signature descriptor using predefined values
      /// </summary>
      public static DataSignatureDescriptor CreateDefaultDataSignature()
      {
         // Each call builds a new descriptor and parses the default header and footer strings
         // again.
         return
            new DataSignatureDescriptor
            {
               Active = true,
               Name = DEFAULT_DESCRIPTOR_NAME,
               Header = AssembleSignature(
                  DEFAULT_HEADER),
               Footer = AssembleSignature(
                  DEFAULT_FOOTER),
               HeaderMaxOffset = DEFAULT_HEADER_OFFSET,
               FooterMaxOffset = DEFAULT_FOOTER_OFFSET,
            };
      }

      /// <summary>
      /// Assembles signature object from string representation
      /// </summary>
      public static DataSignaturePart AssembleSignature(
         String signature)
      {
         DataSignaturePart signaturePart = new DataSignaturePart();

         // A null string is swapped for an empty one, which the parser reports as 0, so null or
         // empty input ends in DataSignatureAssembleException(0) rather than an empty signature.
         Int32 length = AssembleSignatureInternal(signature ?? String.Empty, signaturePart.SignatureElements);

         // Negative means every character parsed; zero or more is the index where parsing stopped
         // (the string length when an escape is cut short) and is passed to the exception.
         if(length < 0)
         {
            // completed all right
            return signaturePart;
         }
         else 
         {
            // something went wrong
            throw new DataSignatureAssembleException(length);
         }
      }

      /// <summary>
      /// Checks signature string representation for correctness
      /// </summary>
      public static Boolean CheckSignature(String signature)
      {
         // A null collection makes the parser only validate, with the same return codes; a null or
         // empty string returns 0 and so counts as invalid.
         return
            AssembleSignatureInternal(
               signature, null) < 0;
      }

      /// <summary>
      /// Checks stream for correspondence with signature descriptor
      /// </summary>
      public static Boolean MatchSignature(Stream data, DataSignatureDescriptor signatureDescriptor, out DataSignatureMatchResult result)
      {
         result = null;

         try
         {
            // A null stream or descriptor throws here or just below and is caught at the end,
            // giving false with result left null.
            Int64 length = data.Length;

            // convert bits count to bytes count for buffers
            Int32 headerLength =
               ((signatureDescriptor.Header != null) ? signatureDescriptor.Header.GetSignatureBitsLength : 0);
            // Bit counts round up to whole bytes: 12 bits give 2 bytes, and 16 bits also give 2.
            Int32 headerBytesLength = (headerLength % 8 != 0) ?
               headerLength / 8 + 1 :
               headerLength / 8;

            Int32 footerLength =
               ((signatureDescriptor.Footer != null) ? signatureDescriptor.Footer.GetSignatureBitsLength : 0);
            Int32 footerBytesLength = (footerLength % 8 != 0) ? 
               footerLength / 8 + 1 :
               footerLength / 8;

            // management length of the header and footer and stream
            if(length < (headerBytesLength + footerBytesLength))
            {
               // The stream cannot hold the header and footer side by side, so no search is tried.
               return false;
            }

            Int32 headerOffset = 0;

            if(signatureDescriptor.Header != null)
            {
               // set upper bound of the search to the shortest limit
               Int32 headerMaxOffset = signatureDescriptor.HeaderMaxOffset;
               // The limit is at least 1 and at most one past the last start that leaves room for
               // the footer. Example: length 10, 2-byte header and footer, HeaderMaxOffset 10
               // gives Min(10, 7) = 7, so starts 0 to 6 are tried; HeaderMaxOffset 0 gives 1, so
               // only start 0.
               headerMaxOffset =
                  (Int32)Math.Min(Math.Max(headerMaxOffset, 1), (length - footerBytesLength - headerBytesLength + 1));

               Boolean headerCorrect = false;

               Byte[] headerBuffer = new Byte[headerBytesLength];
               for(; headerOffset < headerMaxOffset; headerOffset++)
               {
                  // Position is set on every try because each Read moves it forward.
                  data.Position = headerOffset;
                  data.Read(headerBuffer, 0, headerBuffer.Length);

                  if(MatchSignatureInternal(
                        headerBuffer, signatureDescriptor.Header.SignatureElements))
                  {
                     headerCorrect = true;
                     break;
                  }
               }

               if(!headerCorrect)
               {
                  return false;
               }
            }

            // Rechecks room for the footer after the header position found; with no header,
            // headerOffset stays 0.
            if((headerOffset + headerBytesLength + footerBytesLength) > length)
            {
               return false;
            }

            Int32 footerOffset = 0;

            if(signatureDescriptor.Footer != null)
            {
               // search for signature from the footer backwards
               Int32 footerMaxOffset = signatureDescriptor.FooterMaxOffset;
               // The limit keeps the footer from reaching back into the header bytes. Continuing
               // the example, a header found at 6 gives Min(Max(F, 1), 10 - 2 - 2 - 6 + 1) = 1, so
               // only the last two bytes are read.
               footerMaxOffset =
                  (Int32)Math.Min(Math.Max(footerMaxOffset, 1), (length - footerBytesLength - headerBytesLength - headerOffset + 1));
               // no room left for the footer
               if(footerMaxOffset < 0)
               {
                  return false;
               }

               Boolean footerCorrect = false;

               Byte[] footerBuffer = new Byte[footerBytesLength];
               for(; footerOffset < footerMaxOffset; footerOffset++)
               {
                  // footerOffset counts back from the end: 0 reads the final footerBytesLength
                  // bytes, and 1 reads the window one byte earlier.
                  data.Position = (length - footerBytesLength - footerOffset);
                  data.Read(footerBuffer, 0, footerBuffer.Length);

                  if(MatchSignatureInternal(
                        footerBuffer, signatureDescriptor.Footer.SignatureElements))
                  {
                     footerCorrect = true;
                     break;
                  }
               }

               if(!footerCorrect)
               {
                  return false;
               }
            }

            // Passes where the header starts and the number of bytes from there to the end of the
            // matched footer; with a header at 6 and a footer at offset 0 in a 10-byte stream,
            // that is 6 and 4.
            result = new DataSignatureMatchResult(headerOffset, length - headerOffset - footerOffset);
         }
         catch(Exception e)
         {
            // Any failure, including NotSupportedException from an element read at an unsupported
            // bit position, is logged and reported as no match.
            ServiceLog.Error(
               String.Format("DataSignatureService.MatchSignature: {0}", e), new Object[0]);
            return false;
         }

         return true;
      }

      #endregion

      #region static worker

      /// <summary>
      /// Walks the elements in order, carrying a byte offset and a 0-7 bit offset, and moves whole
      /// bytes into offset after adding each element's length. Example: nibble, nibble, ASCII
      /// character gives bit offsets 0 then 4, then byte 1 at bit 0, so the character is compared
      /// with buffer[1]. An empty element list matches.
      /// </summary>
      private static Boolean MatchSignatureInternal(Byte[] buffer, IEnumerable<ISignatureElement> signature)
      {
         Int32 offset = 0;
         Int32 bitOffset = 0;
         foreach(ISignatureElement signatureElement in signature)
         {
            // Elements check the bit position themselves: ASCII characters throw unless it is 0,
            // and nibbles throw unless it is 0 or 4.
            if(!signatureElement.TryMathch(buffer, offset, bitOffset))
            {
               return false;
            }
            bitOffset += signatureElement.ElementBitsLength;
            offset += bitOffset / 8;
            bitOffset %= 8;
         }

         return true;
      }

      /// <summary>
      /// Parses the signature syntax one character at a time and returns -1 on success, 0 for null
      /// or empty input, or the index where parsing stopped. Elements are added only when a
      /// collection is given, so the same pass also serves for validation. Example: A?\x4? yields
      /// an ASCII 'A', a byte wildcard, a first nibble 4 and a second-nibble wildcard, 24 bits.
      /// </summary>
      internal static Int32 AssembleSignatureInternal(String signature, ICollection<ISignatureElement> signatureElementCollection)
      {
         Boolean addToCollection = (signatureElementCollection != null);

         if(String.IsNullOrEmpty(signature))
         {
            return 0;
         }

         for(Int32 i = 0; i < signature.Length; i++)
         {
            Char c = signature[i];

            if(c == '\\')
            {
               // skip escape-symbol
               i++;
               // A trailing backslash fails with the string length; for a three-character string
               // ending in a backslash this returns 3.
               if(i == signature.Length)
               {
                  // format exception - '\\' can not be a last char in signature string
                  return i;
               }

               c = signature[i];

               // An escaped backslash or question mark becomes a literal byte, so '?' can be
               // matched as data instead of acting as a wildcard.
               if(c == '\\')
               {
                  if(addToCollection)
                  {
                     AsciiCharacterSignatureElement element = new AsciiCharacterSignatureElement('\\');
                     signatureElementCollection.Add(element);
                  }
               }
               else if(c == '?')
               {
                  if(addToCollection)
                  {
                     AsciiCharacterSignatureElement element = new AsciiCharacterSignatureElement('?');
                     signatureElementCollection.Add(element);
                  }
               }
               else if(Char.ToLower(c) == 'x')
               {
                  // \x in either case must be followed by exactly two characters, each a hex digit
                  // or '?'; j == 0 marks the first of the pair. A missing character returns the
                  // string length.
                  for(Int32 j = 0; j < 2; j++)
                  {
                     i++;
                     if(i == signature.Length)
                     {
                        // format exception - 1 of 2 bytes for hex format is missed
                        return i;
                     }
                     c = signature[i];

                     if(c == '?')
                     {
                        if(addToCollection)
                        {
                           NibbleWildcardSignatureElement element = new NibbleWildcardSignatureElement(j == 0);
                           signatureElementCollection.Add(element);
                        }
                     }
                     else
                     {
                        c = Char.ToLower(c);
                        if((c >= '0' && c <= '9') ||
                           (c >= 'a' && c <= 'f'))
                        {
                           // c is already lower case and checked to be a hex digit, so this yields
                           // 0 to 15.
                           Byte nibble = Byte.Parse(c.ToString(), System.Globalization.NumberStyles.HexNumber);

                           if(addToCollection)
                           {
                              NibbleSignatureElement element = new NibbleSignatureElement(nibble, j == 0);
                              signatureElementCollection.Add(element);
                           }
                        }
                        else
                        {
                           // Any other character after \x fails at its own index.
                           return i;
                        }
                     }
                  }
               }
               else
               {
                  // format exception - incorrect escape-sequence in signature string
                  return i;
               }
            }
            else if(c == '?')
            {
               // An unescaped '?' is a wildcard for a whole byte, while '?' inside a \x pair
               // covers only one nibble.
               if(addToCollection)
               {
                  ByteWildcardSignatureElement element = new ByteWildcardSignatureElement();
                  signatureElementCollection.Add(element);
               }
            }
            else if(TextOperations.IsASCIILetterOrDigitOrSymbol(c))
            {
               if(addToCollection)
               {
                  // Characters accepted by TextOperations.IsASCIILetterOrDigitOrSymbol match a
                  // byte of the same code; anything else fails at its index.
                  AsciiCharacterSignatureElement element = new AsciiCharacterSignatureElement(c);
                  signatureElementCollection.Add(element);
               }
            }
            else
            {
               // format exception - unsupported character in signature string
               return i;
            }
         }

         // Reached only when every character was consumed.
         return -1;
      }

      #endregion
   }
}
