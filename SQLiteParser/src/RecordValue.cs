namespace SQLiteParser
{
    using System.Collections.Generic;
    using Utils.Streams;

    /// <summary>
    /// One column of a table record: its value (null, long, double, string or byte[]), how many
    /// bytes it takes in the record, and the chunks of the database's data that hold those bytes
    /// (more than one when the record runs on into overflow pages).
    /// </summary>
    public class RecordValue
    {
        public RecordValue(object value, long length, IList<Chunk> source)
        {
            Value = value;
            Length = length;
            Source = source;
        }

        public object Value { get; private set; }

        public long Length { get; private set; }

        public IList<Chunk> Source { get; private set; }
    }
}
