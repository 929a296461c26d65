namespace SQLiteParser
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Data.Files;
    using Data.Memory;
    using Utils.Data;
    using Utils.Streams;

    /// <summary>
    /// Reads an SQLite database straight from the pages of a node's data, with no SQLite engine,
    /// so that every value comes with the places in the data that hold its bytes. Tables are read
    /// through their rowid b-trees (leaf and interior table pages, overflow chains); a table
    /// stored WITHOUT ROWID yields no records. Broken pages or chains throw InvalidDataException.
    /// </summary>
    public class Database
    {
        private const int HeaderLength = 100;
        private const byte InteriorTablePage = 0x05;
        private const byte LeafTablePage = 0x0D;
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("SQLite format 3\0");
        private static readonly string[] TableConstraints = { "CONSTRAINT", "PRIMARY", "UNIQUE", "CHECK", "FOREIGN" };

        private readonly MemoryRange _data;
        private readonly int _pageSize;
        private readonly int _usableSize;
        private readonly long _pageCount;
        private readonly Encoding _encoding;
        private readonly List<string> _tables = new List<string>();
        private readonly Dictionary<string, Tuple<long, List<string>, int>> _tableInfo = new Dictionary<string, Tuple<long, List<string>, int>>(StringComparer.OrdinalIgnoreCase);

        private Database(MemoryRange data, int pageSize, int usableSize, Encoding encoding)
        {
            _data = data;
            _pageSize = pageSize;
            _usableSize = usableSize;
            _pageCount = data.Length / pageSize;
            _encoding = encoding;

            // sqlite_master (page 1): type, name, tbl_name, rootpage, sql.
            foreach (var record in ReadRecords(1, new List<string> { "type", "name", "tbl_name", "rootpage", "sql" }, -1))
            {
                var name = record[1].Value.Value as string;
                var rootPage = record[3].Value.Value as long? ?? 0;
                if (record[0].Value.Value as string == "table" && name != null && rootPage > 0 && !_tableInfo.ContainsKey(name))
                {
                    int rowIdColumn;
                    _tables.Add(name);
                    _tableInfo.Add(name, Tuple.Create(rootPage, ParseColumnNames(record[4].Value.Value as string, out rowIdColumn), rowIdColumn));
                }
            }
        }

        /// <summary>
        /// Null when the node has no data or its data does not start with a valid SQLite header.
        /// </summary>
        public static Database FromNode(Node node)
        {
            if (node == null || node.Data == null || node.Data.Length < HeaderLength)
            {
                return null;
            }

            var header = Read(node.Data, 0, HeaderLength);
            if (!header.Take(Magic.Length).SequenceEqual(Magic))
            {
                return null;
            }

            // A page size of 1 stands for 65536; the usable size leaves out the reserved bytes.
            int pageSize = header[16] << 8 | header[17];
            if (pageSize == 1)
            {
                pageSize = 65536;
            }
            int usableSize = pageSize - header[20];
            if (pageSize < 512 || (pageSize & (pageSize - 1)) != 0 || usableSize < 480)
            {
                return null;
            }

            int textEncoding = (int)Bits.ReadUInt32(header, 56, Endianity.BigEndian);
            var encoding = textEncoding == 2 ? Encoding.Unicode : textEncoding == 3 ? Encoding.BigEndianUnicode : Encoding.UTF8;
            return new Database(node.Data, pageSize, usableSize, encoding);
        }

        /// <summary>
        /// The names of the tables that have rows of their own, in the order of the schema.
        /// </summary>
        public IEnumerable<string> Tables
        {
            get { return _tables; }
        }

        /// <summary>
        /// The table's records in rowid order, each as its column names with their values. Columns
        /// beyond those that the CREATE TABLE statement names are called by their index.
        /// </summary>
        public IEnumerable<IList<KeyValuePair<string, RecordValue>>> ReadTableRecords(string table)
        {
            Tuple<long, List<string>, int> info;
            if (!_tableInfo.TryGetValue(table, out info))
            {
                throw new ArgumentException(string.Format("No table '{0}' in the database.", table), "table");
            }
            return ReadRecords(info.Item1, info.Item2, info.Item3);
        }

        private IEnumerable<IList<KeyValuePair<string, RecordValue>>> ReadRecords(long rootPage, List<string> columns, int rowIdColumn)
        {
            return ReadPayloads(rootPage, new HashSet<long>()).Select(payload => DecodeRecord(payload, columns, rowIdColumn));
        }

        #region pages

        /// <summary>
        /// Walks a table b-tree from its root: children of an interior page in key order, then its
        /// right-most child; every cell of a leaf page gives one record's payload.
        /// </summary>
        private IEnumerable<Payload> ReadPayloads(long pageNumber, HashSet<long> visited)
        {
            long pageOffset = CheckPage(pageNumber, visited);
            var page = Read(_data, pageOffset, _pageSize);
            int header = pageNumber == 1 ? HeaderLength : 0;
            byte type = page[header];
            int cellCount = page[header + 3] << 8 | page[header + 4];

            if (type == InteriorTablePage)
            {
                for (int i = 0; i < cellCount; i++)
                {
                    int cell = page[header + 12 + 2 * i] << 8 | page[header + 13 + 2 * i];
                    foreach (var payload in ReadPayloads(Bits.ReadUInt32(page, cell, Endianity.BigEndian), visited))
                    {
                        yield return payload;
                    }
                }
                foreach (var payload in ReadPayloads(Bits.ReadUInt32(page, header + 8, Endianity.BigEndian), visited))
                {
                    yield return payload;
                }
            }
            else if (type == LeafTablePage)
            {
                for (int i = 0; i < cellCount; i++)
                {
                    int position = page[header + 8 + 2 * i] << 8 | page[header + 9 + 2 * i];
                    long length = ReadVarint(page, ref position);
                    long rowId = ReadVarint(page, ref position);
                    var payload = ReadPayload(page, pageOffset, position, length);
                    payload.RowId = rowId;
                    yield return payload;
                }
            }
        }

        /// <summary>
        /// A payload longer than the page can hold keeps its first bytes on the page and the rest
        /// in a chain of overflow pages, each starting with the number of the next one.
        /// </summary>
        private Payload ReadPayload(byte[] page, long pageOffset, int position, long length)
        {
            if (length > _pageCount * _usableSize)
            {
                throw new InvalidDataException("Record longer than the database.");
            }

            long maxLocal = _usableSize - 35;
            long minLocal = (_usableSize - 12) * 32 / 255 - 23;
            long local = length;
            if (length > maxLocal)
            {
                local = minLocal + (length - minLocal) % (_usableSize - 4);
                if (local > maxLocal)
                {
                    local = minLocal;
                }
            }

            var payload = new Payload(length);
            payload.Add(page, position, (int)local, pageOffset + position);
            if (local < length)
            {
                var visited = new HashSet<long>();
                long next = Bits.ReadUInt32(page, position + (int)local, Endianity.BigEndian);
                while (payload.Filled < length)
                {
                    long overflowOffset = CheckPage(next, visited);
                    var overflow = Read(_data, overflowOffset, _pageSize);
                    payload.Add(overflow, 4, (int)Math.Min(_usableSize - 4, length - payload.Filled), overflowOffset + 4);
                    next = Bits.ReadUInt32(overflow, 0, Endianity.BigEndian);
                }
            }
            return payload;
        }

        private long CheckPage(long pageNumber, HashSet<long> visited)
        {
            if (pageNumber < 1 || pageNumber > _pageCount || !visited.Add(pageNumber))
            {
                throw new InvalidDataException(string.Format("Bad page number {0}.", pageNumber));
            }
            return (pageNumber - 1) * _pageSize;
        }

        #endregion

        #region records

        /// <summary>
        /// A record is a header (its own length, then one serial type per column) followed by the
        /// column values in that order. An INTEGER PRIMARY KEY column is stored as NULL: its value
        /// is the rowid.
        /// </summary>
        private IList<KeyValuePair<string, RecordValue>> DecodeRecord(Payload payload, List<string> columns, int rowIdColumn)
        {
            var bytes = payload.Bytes;
            int position = 0;
            long headerLength = ReadVarint(bytes, ref position);
            var serialTypes = new List<long>();
            while (position < headerLength)
            {
                serialTypes.Add(ReadVarint(bytes, ref position));
            }

            var record = new List<KeyValuePair<string, RecordValue>>();
            long offset = headerLength;
            for (int i = 0; i < serialTypes.Count; i++)
            {
                long serialType = serialTypes[i];
                int size = SerialTypeSize(serialType);
                if (offset + size > bytes.Length)
                {
                    throw new InvalidDataException("Record value beyond the end of its record.");
                }
                var value = new RecordValue(i == rowIdColumn && serialType == 0 ? payload.RowId : ReadValue(bytes, (int)offset, size, serialType), size, payload.GetChunks(_data, offset, size));
                record.Add(new KeyValuePair<string, RecordValue>(i < columns.Count ? columns[i] : i.ToString(), value));
                offset += size;
            }
            return record;
        }

        private static int SerialTypeSize(long serialType)
        {
            switch (serialType)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 4: return 4;
                case 5: return 6;
                case 6:
                case 7: return 8;
            }
            // 0 (NULL), 8 and 9 (the integers 0 and 1), 10 and 11 (reserved) take no bytes.
            return serialType >= 12 ? (int)((serialType - 12) / 2) : 0;
        }

        private object ReadValue(byte[] bytes, int offset, int size, long serialType)
        {
            if (serialType >= 1 && serialType <= 6)
            {
                // Big-endian two's complement of size bytes.
                long value = (sbyte)bytes[offset];
                for (int i = 1; i < size; i++)
                {
                    value = value << 8 | bytes[offset + i];
                }
                return value;
            }
            switch (serialType)
            {
                case 7:
                    var number = new byte[8];
                    Array.Copy(bytes, offset, number, 0, 8);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(number);
                    }
                    return BitConverter.ToDouble(number, 0);
                case 8:
                    return 0L;
                case 9:
                    return 1L;
            }
            if (serialType >= 12 && serialType % 2 == 0)
            {
                var blob = new byte[size];
                Array.Copy(bytes, offset, blob, 0, size);
                return blob;
            }
            return serialType >= 13 ? _encoding.GetString(bytes, offset, size) : null;
        }

        /// <summary>
        /// The column names of a CREATE TABLE statement: the first word of each definition in its
        /// parentheses, unquoted, leaving out table constraints; rowIdColumn is the index of the
        /// INTEGER PRIMARY KEY column (the rowid's alias), or -1.
        /// </summary>
        private static List<string> ParseColumnNames(string sql, out int rowIdColumn)
        {
            var names = new List<string>();
            rowIdColumn = -1;
            int open = sql == null ? -1 : sql.IndexOf('(');
            int close = sql == null ? -1 : sql.LastIndexOf(')');
            if (open < 0 || close < open)
            {
                return names;
            }

            var definitions = new List<string>();
            int depth = 0;
            int start = open + 1;
            char quote = '\0';
            for (int i = start; i < close; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '"' || c == '\'' || c == '`')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    quote = ']';
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    definitions.Add(sql.Substring(start, i - start));
                    start = i + 1;
                }
            }
            definitions.Add(sql.Substring(start, close - start));

            foreach (var definition in definitions.Select(d => d.Trim()).Where(d => d.Length != 0))
            {
                char first = definition[0];
                char end = first == '[' ? ']' : first;
                string word, rest;
                if (first == '"' || first == '\'' || first == '`' || first == '[')
                {
                    int stop = definition.IndexOf(end, 1);
                    word = definition.Substring(1, (stop < 0 ? definition.Length : stop) - 1);
                    rest = stop < 0 ? string.Empty : definition.Substring(stop + 1);
                }
                else
                {
                    word = new string(definition.TakeWhile(ch => !char.IsWhiteSpace(ch) && ch != '(').ToArray());
                    rest = definition.Substring(word.Length);
                    if (TableConstraints.Contains(word.ToUpperInvariant()))
                    {
                        continue;
                    }
                }
                if (Regex.IsMatch(rest, @"^\s*INTEGER\s+PRIMARY\s+KEY\b(?!\s+DESC)", RegexOptions.IgnoreCase))
                {
                    rowIdColumn = names.Count;
                }
                names.Add(word);
            }
            return names;
        }

        #endregion

        #region bytes

        private static byte[] Read(Stream data, long offset, int count)
        {
            var buffer = new byte[count];
            if (offset + count > data.Length || new Chunk(data, offset, count).Read(0, buffer, 0, count) != count)
            {
                throw new InvalidDataException("Database data ends early.");
            }
            return buffer;
        }

        /// <summary>
        /// One to nine bytes, big-endian: seven bits from each of the first eight bytes while the
        /// high bit is set, all eight bits of a ninth.
        /// </summary>
        private static long ReadVarint(byte[] bytes, ref int position)
        {
            long value = 0;
            for (int i = 0; i < 8; i++)
            {
                byte b = bytes[position++];
                value = value << 7 | (long)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            return value << 8 | bytes[position++];
        }

        #endregion

        /// <summary>
        /// A record's bytes gathered from its page and overflow pages, with where each piece lies
        /// in the database's data.
        /// </summary>
        private class Payload
        {
            private readonly List<Tuple<long, long, long>> _pieces = new List<Tuple<long, long, long>>();

            public Payload(long length)
            {
                Bytes = new byte[length];
            }

            public byte[] Bytes { get; private set; }

            public long RowId { get; set; }

            public long Filled { get; private set; }

            public void Add(byte[] page, int offset, int count, long dataOffset)
            {
                Array.Copy(page, offset, Bytes, Filled, count);
                _pieces.Add(Tuple.Create(Filled, dataOffset, (long)count));
                Filled += count;
            }

            /// <summary>
            /// The chunks of data that hold the payload's bytes [offset, offset + length).
            /// </summary>
            public IList<Chunk> GetChunks(Stream data, long offset, long length)
            {
                var chunks = new List<Chunk>();
                foreach (var piece in _pieces)
                {
                    long from = Math.Max(offset, piece.Item1);
                    long to = Math.Min(offset + length, piece.Item1 + piece.Item3);
                    if (from < to)
                    {
                        chunks.Add(new Chunk(data, piece.Item2 + from - piece.Item1, to - from));
                    }
                }
                return chunks;
            }
        }
    }
}
