using System.Text;

namespace Utils.Data
{
    public static class ByteArray
    {
        /// <summary>
        /// The bytes as two-digit upper-case hex numbers separated by spaces, e.g. "0A FF 12".
        /// </summary>
        public static string ToBytesString(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 3);
            foreach (byte b in bytes)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
