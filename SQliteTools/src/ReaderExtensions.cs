using System.Collections.Generic;
using System.Data;

namespace SQliteTools
{
    /// <summary>
    /// Shortcuts for any IDbConnection. Commands created by Read, Execute and ExecuteScalar are never disposed, and readers
    /// returned by Read stay open until the caller disposes them.
    /// </summary>
    public static class ReaderExtensions
    {
        public static IDataReader Read(this IDbConnection connection, string sql)
        {
            IDbCommand c = connection.CreateCommand();
            c.CommandText = sql;
            return c.ExecuteReader();
        }

        /// <summary>
        /// Yields the same reader object for every row, so each record is valid only until the next
        /// MoveNext; copy values before advancing. The reader and its command are disposed when
        /// enumeration ends or the enumerator is disposed.
        /// </summary>
        public static IEnumerable<IDataRecord> ReadEnumerable(this IDbConnection connection, string sql)
        {
            using (IDbCommand c = connection.CreateCommand())
            {
                c.CommandText = sql;
                using (IDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return reader;
                    }
                }
            }
        }

        public static string GetString(this IDataReader reader, string column)
        {
            return reader.GetString(reader.GetOrdinal(column));
        }

        public static void Execute(this IDbConnection connection, string sql)
        {
            IDbCommand c = connection.CreateCommand();
            c.CommandText = sql;
            c.ExecuteNonQuery();
        }

        public static object GetValue(this IDataRecord record, string colName)
        {
            return record.GetValue(record.GetOrdinal(colName));
        }

        public static T GetValue<T>(this IDataRecord record, string colName)
        {
            // Unboxing cast: T must match the stored runtime type exactly, and a DBNull value
            // throws for value types.
            return (T)GetValue(record, colName);
        }

        public static string ExecuteScalar(this IDbConnection connection, string sql)
        {
            IDbCommand c = connection.CreateCommand();
            c.CommandText = sql;
            // Throws NullReferenceException when the query returns no rows, since ExecuteScalar
            // then yields null.
            return c.ExecuteScalar().ToString();
        }
    }
}
