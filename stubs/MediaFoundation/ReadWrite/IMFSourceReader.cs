// Stand-in for the managed Media Foundation wrapper, written for this project: the source reader
// contract its callers use. No reader is ever made here (see MFExtern), as there is no decoder.
using System;
using MediaFoundation.Misc;

namespace MediaFoundation.ReadWrite
{
    public interface IMFSourceReader
    {
        int GetCurrentMediaType(int streamIndex, out IMFMediaType mediaType);
        int SetCurrentMediaType(int streamIndex, IntPtr reserved, IMFMediaType mediaType);
        int SetStreamSelection(int streamIndex, bool selected);
        int SetCurrentPosition(Guid timeFormat, PropVariant position);
        int GetPresentationAttribute(int streamIndex, Guid attribute, PropVariant value);
        int ReadSample(int streamIndex, int controlFlags, out int actualStreamIndex, out int streamFlags, out long timestamp, out IMFSample sample);
    }

    [Flags]
    public enum MF_SOURCE_READER_FLAG
    {
        None = 0,
        Endofstream = 0x2,
        CurrentMediaTypeChanged = 0x20
    }

    public enum MF_SOURCE_READER
    {
        MediasourceIndex = unchecked((int)0xFFFFFFFF)
    }
}
