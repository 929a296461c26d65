using System;
using System.Data;
using System.Text;

namespace Services.Db
{
    /// <summary>
    /// Reads columns by name and writes keys as SQL literals. Keys are stored as the 16 bytes of
    /// Guid.ToByteArray.
    /// </summary>
    public static class DbHelpers
    {
        /// <summary>
        /// A NULL column reads as null.
        /// </summary>
        public static string GetString(IDataRecord record, string name)
        {
            object value = record[name];
            return value == null || value is DBNull ? null : Convert.ToString(value);
        }

        /// <summary>
        /// Takes the stored bytes, or a GUID written as text; NULL reads as Guid.Empty.
        /// </summary>
        public static Guid GetGuid(IDataRecord record, string name)
        {
            object value = record[name];
            if (value == null || value is DBNull)
            {
                return Guid.Empty;
            }

            if (value is Guid)
            {
                return (Guid)value;
            }

            var bytes = value as byte[];
            return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value));
        }

        /// <summary>
        /// The key as a blob literal, such as X'00112233...', in the byte order the writers store.
        /// </summary>
        public static string ToMysqlString(Guid key)
        {
            var builder = new StringBuilder("X'");
            foreach (byte b in key.ToByteArray())
            {
                builder.Append(b.ToString("X2"));
            }

            return builder.Append("'").ToString();
        }
    }
}
