namespace Utils.Data
{
    /// <summary>
    /// Byte order of a multi-byte value.
    /// </summary>
    public enum Endianity
    {
        LittleEndian,
        BigEndian,
        Little = LittleEndian,
    }
}
