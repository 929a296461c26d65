// Stand-in for the managed Media Foundation wrapper, written for this project: it has no decoder,
// so a source reader is never created and no video frame can be decoded.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using MediaFoundation.ReadWrite;

namespace MediaFoundation
{
    public enum MFStartup
    {
        Full = 0
    }

    /// <summary>
    /// The platform's entry points. Each returns an HRESULT: 0 for success, negative for failure.
    /// </summary>
    public static class MFExtern
    {
        internal const int S_OK = 0;
        internal const int E_INVALIDARG = unchecked((int)0x80070057);
        /// <summary>
        /// MF_E_UNSUPPORTED_BYTESTREAM_TYPE: no decoder accepts the stream.
        /// </summary>
        internal const int MF_E_UNSUPPORTED_BYTESTREAM_TYPE = unchecked((int)0xC00D36C4);

        /// <summary>
        /// Nothing is loaded, so starting and shutting down always succeed.
        /// </summary>
        public static int MFStartup(int version, MFStartup flags)
        {
            return S_OK;
        }

        public static int MFShutdown()
        {
            return S_OK;
        }

        public static int MFCreateMFByteStreamOnStream(IStream stream, out IMFByteStream byteStream)
        {
            byteStream = stream == null ? null : new ByteStream(stream);
            return stream == null ? E_INVALIDARG : S_OK;
        }

        public static int MFCreateAttributes(out IMFAttributes attributes, int initialSize)
        {
            attributes = new AttributeStore();
            return S_OK;
        }

        public static int MFCreateMediaType(out IMFMediaType mediaType)
        {
            mediaType = new AttributeStore();
            return S_OK;
        }

        /// <summary>
        /// There is no decoder here, so every stream is refused and no reader is made.
        /// </summary>
        public static int MFCreateSourceReaderFromByteStream(IMFByteStream byteStream, IMFAttributes attributes, out IMFSourceReader sourceReader)
        {
            sourceReader = null;
            return byteStream == null ? E_INVALIDARG : MF_E_UNSUPPORTED_BYTESTREAM_TYPE;
        }
    }

    public static class MFError
    {
        /// <summary>
        /// A failure code becomes a COMException carrying it; success codes pass.
        /// </summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                throw new COMException(string.Format("Media Foundation call failed: 0x{0:X8}", hr), hr);
            }
        }
    }

    /// <summary>
    /// A byte stream over a COM IStream.
    /// </summary>
    internal class ByteStream : IMFByteStream
    {
        public ByteStream(IStream stream)
        {
            Stream = stream;
        }

        public IStream Stream { get; private set; }
    }
}
