using System;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// Reads fixed-size numbers from the start of the selected bytes; null when fewer bytes are
    /// there.
    /// </summary>
    internal static class ValueBytes
    {
        public static byte[] Take(byte[] buffer, int count, Endianity endianity)
        {
            if (buffer == null || buffer.Length < count)
                return null;

            var bytes = new byte[count];
            Array.Copy(buffer, bytes, count);
            // BitConverter reads in the machine's order; reverse when the wanted order differs.
            if ((endianity == Endianity.BigEndian) == BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// The bytes a text is read from: the selection when there is one, else up to the first
        /// zero byte.
        /// </summary>
        public static int TextLength(byte[] buffer, int selectionLength, int unitSize)
        {
            if (buffer == null)
                return 0;

            if (selectionLength > 0)
                return Math.Min(selectionLength, buffer.Length) / unitSize * unitSize;

            int length = 0;
            while (length + unitSize <= buffer.Length)
            {
                bool zero = true;
                for (int i = 0; i < unitSize; i++)
                    zero &= buffer[length + i] == 0;
                if (zero)
                    break;
                length += unitSize;
            }
            return length;
        }
    }
}
