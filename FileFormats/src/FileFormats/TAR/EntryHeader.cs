/*
 * Decodes one 512-byte tar header block: fixed fields are read as text at their standard offsets,
 * numeric fields are parsed from octal, and a ustar name prefix is joined to the name. Parse
 * reports whether the stored checksum matches the block; TAREntry fills one instance per non-empty
 * block.
 */
using System;
using System.Text;

namespace FileFormats.TAR
{
    internal class EntryHeader
    {
        internal const int TAR_BLOCK_SIZE = 512;
        /// <summary>
        /// Six-byte magic at offset 257 marking the ustar layout, which adds the 155-byte name
        /// prefix at offset 345.
        /// </summary>
        private const string TAR_USTAR_SIG = "ustar\0";
        private UInt32 _headerChecksum;
        private string _ownerUserName;
        private string _ownerGroupName;
        private string _deviceMajorNum;
        private string _deviceMinorNum;

        internal string FileName { get; set; }

        internal UInt32 FileMode { get; private set; } // mode

        internal UInt64 FileSize { get; private set; } // size

        internal Int32 LastModified { get; private set; }

        internal char LinkIndicator { get; private set; }

        internal string LinkedFileName { get; set; }

        internal bool IsUstar { get; private set; }

        internal string FileNamePrefix { get; private set; }

        internal bool Parse(byte[] buf)
        {
            if (buf.Length < EntryHeader.TAR_BLOCK_SIZE)
                return false;

            FileName = Encoding.UTF8.GetString(buf, 0, 100).TrimEnd(new char[] { Char.MinValue }); // filename
            string tmp = Encoding.UTF8.GetString(buf, 100, 8).TrimEnd(new char[] { Char.MinValue, ' ' }); // mode
            // Numeric fields are octal text padded with NULs or spaces, hence the trim before
            // base-8 conversion; "0000644" gives 420.
            FileMode = Convert.ToUInt32(tmp, 8);
            tmp = Encoding.UTF8.GetString(buf, 124, 12).TrimEnd(new char[] { Char.MinValue, ' ' }); // size
            FileSize = Convert.ToUInt64(tmp, 8);
            tmp = Encoding.UTF8.GetString(buf, 136, 12).TrimEnd(new char[] { Char.MinValue, ' ' }); // lastmod
            LastModified = Convert.ToInt32(tmp, 8);

            // we won't verify this here, we only do it at the end
            tmp = Encoding.UTF8.GetString(buf, 148, 8).TrimEnd(new char[] { Char.MinValue, ' ' }); // checksum
            _headerChecksum = Convert.ToUInt32(tmp, 8);

            // One byte: '0' or NUL for a regular file, '5' for a directory, '1' and '2' for links,
            // and 'L' or 'K' for long-name records that TARArchive handles.
            LinkIndicator = (char)buf[156]; // type flag

            LinkedFileName = Encoding.UTF8.GetString(buf, 157, 100).TrimEnd(new char[] { Char.MinValue, ' ' }); // link name

            string sig = Encoding.UTF8.GetString(buf, 257, 6);
            if (sig == EntryHeader.TAR_USTAR_SIG) // is ustar
            {
                IsUstar = true;
                FileNamePrefix = Encoding.UTF8.GetString(buf, 345, 155).TrimEnd(new char[] { Char.MinValue, ' ' }); // filename prefix

                // The prefix is always joined with "/", so an empty prefix gives a name starting
                // with "/".
                FileName = FileNamePrefix + @"/" + FileName;
            }

            return VerifyChecksum(buf);
        }

        /// <summary>
        /// The checksum is the unsigned sum of all header bytes, with the 8-byte checksum field
        /// counted as spaces (8 × 32 = 256) because it held spaces when the sum was computed.
        /// </summary>
        private bool VerifyChecksum(byte[] buf)
        {
            UInt32 checkSum = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                if (i >= 148 && i < 156)
                {
                    checkSum += ' ';
                    continue;
                }
                checkSum += buf[i];
            }
            return checkSum == _headerChecksum;
        }
    }
}
