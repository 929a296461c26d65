/*
 * Decodes big-endian UCS-4 bytes into UTF-16 chars, one code point per four-byte group. Values
 * above 0x10FFFF or in the surrogate range 0xD800 to 0xDFFF raise an exception, and the method
 * returns how many char slots it moved through.
 */
using System;

namespace Office.Vml.Parsing
{
    internal class Ucs4DecoderBigEngian : Ucs4Decoder
    {
        internal override int GetFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) 
        { 
            // byteCount becomes the end index, so the loop compares against byteIndex plus the
            // original count.
            byteCount += byteIndex; 
            uint codePoint; 
            int byteIdx = byteIndex;           
            int charIdx = charIndex;           
            // Only whole four-byte groups are decoded; 1 to 3 trailing bytes are left unread. Each
            // group is assembled with its first byte most significant: 00 01 00 00 gives 0x10000.
            while (byteIdx + 3 < byteCount) 
            { codePoint = ((uint) (bytes[byteIdx]) << 0x18) | ((uint) (bytes[byteIdx + 1]) << 0x10) | ((uint)(bytes[byteIdx + 2]) << 8) | ((uint)(bytes[byteIdx + 3]));    
                if (codePoint > 0x10ffff)        
                {       
                    throw new Exception("Invalid character 0x" + codePoint.ToString("x") + " in encoding");
                }
                // For a code point above 0xFFFF the char index moves by two, one step here and one
                // below, so the returned count gives it two slots and chars must have room for
                // both.
                if (codePoint > 0xffff) 
                { 
                    chars[charIdx] = this.UnicodeToUTF16(codePoint); 
                    charIdx++; 
                } 
                else 
                { 
                    if ((codePoint >= 0xd800) && (codePoint <= 0xdfff)) 
                    { 
                        throw new Exception("Invalid character 0x" + codePoint.ToString("x") + " in encoding"); 
                    } 
                    chars[charIdx] = (char) codePoint; 
                } 
                charIdx++; 
                byteIdx += 4; 
            } 
            return (charIdx - charIndex);        
        } 
    }
}
