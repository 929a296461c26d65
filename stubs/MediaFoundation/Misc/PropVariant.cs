// Stand-in for the managed Media Foundation wrapper, written for this project: the PROPVARIANT
// holder its callers pass to and read from a source reader.
namespace MediaFoundation.Misc
{
    /// <summary>
    /// Holds one value; the getters convert it to the asked width, and an empty holder reads as 0.
    /// </summary>
    public class PropVariant
    {
        private object _value;

        public PropVariant()
        {
        }

        public PropVariant(long value)
        {
            _value = value;
        }

        public uint GetUInt()
        {
            return _value == null ? 0 : System.Convert.ToUInt32(_value);
        }

        public ulong GetULong()
        {
            return _value == null ? 0 : System.Convert.ToUInt64(_value);
        }

        public void Clear()
        {
            _value = null;
        }
    }
}
