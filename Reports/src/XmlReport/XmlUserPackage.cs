using System.IO;
using Common.Licensing.Helpers;

namespace Reports.XmlReport
{
    using System.Security.Cryptography;

    using ReportBase;

    [ReportInfo("bin")]
    public class XmlUserPackage : XmlReport
    {
        /// <summary>
        /// Whether the package holds the SHA-256 of each of its files, whatever the set asks.
        /// </summary>
        public bool ComputeSHA2 { get; set; }

        protected override System.Collections.Generic.IEnumerable<string> SaveInternal(string path)
        {
            if (ComputeSHA2 && Set != null)
            {
                Set.CalculateSha256 = true;
            }
            return base.SaveInternal(path);
        }

        /// <summary>
        /// Everything the report writes passes through a CryptoStream over the new file, so the
        /// package on disk is never plain XML. FileMode.Create overwrites an existing file.
        /// </summary>
        protected override Stream OpenReportFile(string file)
        {
            ICryptoTransform encriptor = CryptoHelper.GetEncriptor();
            Stream target = File.Open(file, FileMode.Create);
            return new CryptoStream(target, encriptor, CryptoStreamMode.Write);
        }

		/// <summary>
		/// In XmlUserPackage the stream is encrpyting stream, and we need the flush to actuall log
		/// all in memory changes.
		/// </summary>
		/// <param name="stream"></param>
        protected override void CloseReportFile(Stream stream)
        {
            if (stream != null)
            {
                // Disposing the CryptoStream also writes the final block and closes the underlying
                // file stream.
                stream.Flush();
                stream.Dispose();
            }
        }
    }
}
