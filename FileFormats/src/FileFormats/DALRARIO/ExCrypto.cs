///
/// ExCrypto.cs
///

namespace FileFormats.DALRARIO
{
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Both overloads return the 16-byte MD5 digest of their input and create a fresh provider on
    /// each call, so no hashing state is shared between callers.
    /// </summary>
    public static class ExCrypto
    {
        ///
        /// 从流中计算MD5摘要
        ///
        /// <param name="stream">流</param>
        public static byte[] ComputeHash(Stream stream)
        {
            byte[] buffer = null;

            MD5CryptoServiceProvider _md5 = null;
            try
            {
                _md5 = new MD5CryptoServiceProvider();
                // Hashing reads from the stream's current position to its end and leaves the
                // stream open, so the caller must position it first.
                buffer = _md5.ComputeHash(stream);
            }
            finally
            {
                if (_md5 != null)
                {
                    // The finally block clears the provider even when hashing throws, and the
                    // exception still reaches the caller.
                    _md5.Clear();
                    _md5 = null;
                }
            }
            return buffer;
        }

        ///
        /// 从缓冲区中计算MD5摘要
        ///
        /// <param name="buffer">缓冲区</param>
        public static byte[] ComputeHash(byte[] buffer)
        {
            byte[] bufferResult = null;

            MD5CryptoServiceProvider _md5 = null;
            try
            {
                _md5 = new MD5CryptoServiceProvider();
                bufferResult = _md5.ComputeHash(buffer);
            }
            finally
            {
                if (_md5 != null)
                {
                    _md5.Clear();
                    _md5 = null;
                }
            }
            return bufferResult;
        }
    }// end static class ExCrypto
}// end namespace DALRARIO
