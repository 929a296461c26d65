// Stand-in for the managed Media Foundation wrapper, written for this project: the interfaces, keys
// and flags its callers use. The key and format GUIDs are the platform's published values.
using System;
using System.Collections.Generic;

namespace MediaFoundation
{
    public interface IMFByteStream
    {
    }

    public interface IMFAttributes
    {
        int SetUINT32(Guid key, int value);
    }

    public interface IMFMediaType : IMFAttributes
    {
        int SetGUID(Guid key, Guid value);
        int GetGUID(Guid key, out Guid value);
        int GetUINT32(Guid key, out int value);
        int GetUINT64(Guid key, out long value);
    }

    public interface IMFMediaBuffer
    {
        int Lock(out IntPtr buffer, out int maxLength, out int currentLength);
        int Unlock();
    }

    public interface IMFSample
    {
        int ConvertToContiguousBuffer(out IMFMediaBuffer buffer);
    }

    public static class MFAttributesClsid
    {
        public static readonly Guid MF_MT_MAJOR_TYPE = new Guid("48eba18e-f8c9-4687-bf11-0a74c9f96a8f");
        public static readonly Guid MF_MT_SUBTYPE = new Guid("f7e34c9a-42e8-4714-b74b-cb29d72c35e5");
        public static readonly Guid MF_MT_FRAME_SIZE = new Guid("1652c33d-d6b2-4012-b834-72030849a37d");
        public static readonly Guid MF_MT_DEFAULT_STRIDE = new Guid("644b4e48-1e02-4516-b0eb-c01ca9d49ac6");
        public static readonly Guid MF_PD_DURATION = new Guid("6c990d33-bb8e-477a-8598-0d5d96fcd88a");
        public static readonly Guid MF_SOURCE_READER_ENABLE_VIDEO_PROCESSING = new Guid("fb394f3d-ccf1-42ee-bbb3-f9b845d5681d");
        public static readonly Guid MF_SOURCE_READER_MEDIASOURCE_CHARACTERISTICS = new Guid("6d23f5c8-c5d7-4a9b-9971-5d11f8bca880");
    }

    public static class MFMediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00aa00389b71");
        public static readonly Guid RGB32 = new Guid("00000016-0000-0010-8000-00aa00389b71");
    }

    [Flags]
    public enum MFMEDIASOURCE_CHARACTERISTICS
    {
        MFMEDIASOURCE_CAN_SEEK = 0x2,
        MFMEDIASOURCE_HAS_SLOW_SEEK = 0x8
    }

    /// <summary>
    /// Attribute store behind the attributes and media types made by MFExtern. A missing key or a
    /// value of another type answers MF_E_ATTRIBUTENOTFOUND or MF_E_INVALIDTYPE, as the platform
    /// does.
    /// </summary>
    internal class AttributeStore : IMFMediaType
    {
        private const int MF_E_ATTRIBUTENOTFOUND = unchecked((int)0xC00D36E6);
        private const int MF_E_INVALIDTYPE = unchecked((int)0xC00D36BD);

        private readonly Dictionary<Guid, object> _values = new Dictionary<Guid, object>();

        public int SetUINT32(Guid key, int value)
        {
            _values[key] = value;
            return MFExtern.S_OK;
        }

        public int SetGUID(Guid key, Guid value)
        {
            _values[key] = value;
            return MFExtern.S_OK;
        }

        public int GetGUID(Guid key, out Guid value)
        {
            return Get(key, out value);
        }

        public int GetUINT32(Guid key, out int value)
        {
            return Get(key, out value);
        }

        public int GetUINT64(Guid key, out long value)
        {
            return Get(key, out value);
        }

        private int Get<T>(Guid key, out T value)
        {
            value = default(T);
            object stored;
            if (!_values.TryGetValue(key, out stored))
            {
                return MF_E_ATTRIBUTENOTFOUND;
            }
            if (!(stored is T))
            {
                return MF_E_INVALIDTYPE;
            }
            value = (T)stored;
            return MFExtern.S_OK;
        }
    }
}
