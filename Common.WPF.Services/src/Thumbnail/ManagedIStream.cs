using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Common.WPF.Services.Thumbnail
{
    /// <summary>
    /// A COM IStream over a managed Stream, so native readers can read the caller's stream in place.
    /// Reads, writes and seeks go straight to the stream; transactions and region locks are not
    /// supported, and the stream is left open.
    /// </summary>
    public class ManagedIStream : IStream
    {
        private const int STG_E_INVALIDFUNCTION = unchecked((int)0x80030001);

        private readonly Stream _stream;

        public ManagedIStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            _stream = stream;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int total = 0;
            int read;
            // A stream may return fewer bytes than asked; IStream reads up to cb or the end.
            while (total < cb && (read = _stream.Read(pv, total, cb - total)) > 0)
            {
                total += read;
            }
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, total);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            _stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        /// <summary>
        /// dwOrigin is STREAM_SEEK_SET (0), STREAM_SEEK_CUR (1) or STREAM_SEEK_END (2), the same
        /// values as SeekOrigin.
        /// </summary>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            _stream.SetLength(libNewSize);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            var buffer = new byte[81920];
            long copied = 0;
            while (copied < cb)
            {
                int read = _stream.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - copied));
                if (read <= 0)
                {
                    break;
                }
                pstm.Write(buffer, read, IntPtr.Zero);
                copied += read;
            }
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, copied);
            }
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, copied);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            _stream.Flush();
        }

        public void Revert()
        {
            throw new COMException("Revert is not supported.", STG_E_INVALIDFUNCTION);
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Region locks are not supported.", STG_E_INVALIDFUNCTION);
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException("Region locks are not supported.", STG_E_INVALIDFUNCTION);
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            STGM mode = _stream.CanWrite ? (_stream.CanRead ? STGM.READWRITE : STGM.WRITE) : STGM.READ;
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG
            {
                type = (int)STGTY.STGTY_STREAM,
                cbSize = _stream.Length,
                grfMode = (int)mode
            };
            // The stream has no name; one is given only when the caller did not opt out of it.
            if ((grfStatFlag & (int)STATFLAG.STATFLAG_NONAME) == 0)
            {
                pstatstg.pwcsName = string.Empty;
            }
        }

        public void Clone(out IStream ppstm)
        {
            throw new COMException("Clone is not supported.", STG_E_INVALIDFUNCTION);
        }
    }
}
