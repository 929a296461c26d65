namespace Utils.Data
{
    /// <summary>
    /// How text is stored in raw data. The mixed-case names are other spellings of the same
    /// encodings.
    /// </summary>
    public enum TextEncoding
    {
        /// <summary>7-bit ASCII, one byte per character.</summary>
        ASCII,
        /// <summary>One byte per character, each byte taken as the character of the same code (Latin-1).</summary>
        BINARY,
        UTF8,
        /// <summary>UTF-16 in the byte order asked for.</summary>
        Unicode,
        /// <summary>The DOS code page 437, as in ZIP names without the UTF-8 flag.</summary>
        OEM,
        /// <summary>7-bit characters packed into bytes, as in SMS PDUs.</summary>
        SevenBit,

        Ascii = ASCII,
        Utf8 = UTF8,
        SevenBitEncoded = SevenBit,
        Text7Bit = SevenBit,
    }
}
