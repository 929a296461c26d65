/*
 * Writes a small fixed-layout metadata record onto the end of a report file and reads it back. The
 * record holds a version, a creation time, a generated-from-report flag and the creating product,
 * followed by a four-byte length used to find the record from the end. When reading fails, the
 * error is logged and null is returned.
 */
using System;
using System.IO;
using System.Text;
using LongPaths = Utils.LongPaths.LongFile;
using Services.Logger;

namespace Data.Reporting
{
    public class ReportMetaData
    {
        /// <summary>
        /// Alias members share values with the named ones, so casting a stored byte gives the same
        /// member and GetProductDescriptionString treats both spellings alike.
        /// </summary>
        public enum Product : byte
        {
            // Other parts' names for the same members stand among them, placed so that ToString
            // still gives each value its own name.
            Unknown = 0,
            UFED = UFED_PA,
            UFED_PA = 1,
            UFDRVerifier = UFED_Reader,
            UFED_Reader = 2,
            QA_Test = 255
        };
        private const int CurrentVersion = 1;
        private const int HEADER_LENGTH_BYTES = 4;

        private ReportMetaData(int version)
        {
            Version = version;
        }
        
        public ReportMetaData()
        {
            Version = CurrentVersion;
            ReportCreateDateTime = DateTime.Now;
        }

        public static ReportMetaData ReadFromReportFile(string pathToReport, int offsetFromEnd)
        {
            try
            {
                byte[] metadataBytes;
                using (FileStream volumeFile = LongPaths.OpenRead(pathToReport))
                {
                    // Lands on the four-byte length that comes before the offsetFromEnd trailing
                    // bytes. After this length is read, the stream sits at end minus
                    // offsetFromEnd.
                    volumeFile.Seek(-(offsetFromEnd + HEADER_LENGTH_BYTES), SeekOrigin.End);
                    byte[] metadataSizeBytes = new byte[HEADER_LENGTH_BYTES];
                    volumeFile.Read(metadataSizeBytes, 0, metadataSizeBytes.Length);
                    // The stored length counts only the record and not itself, so the next seek
                    // steps back length plus four. For a 12-byte record and offsetFromEnd 0, the
                    // length sits at end-4 and the record starts at end-16.
                    uint metadataSizeAndHeaderLength = BitConverter.ToUInt32(metadataSizeBytes, 0);
                    //go to the exact offset where the metadata starts
                    volumeFile.Seek(-(metadataSizeAndHeaderLength + HEADER_LENGTH_BYTES), SeekOrigin.Current);
                    // Read MetaData and create the relevant MetaData object
                    metadataBytes = new byte[metadataSizeAndHeaderLength];
                    volumeFile.Read(metadataBytes, 0, metadataBytes.Length);
                }
                return CreateReportMetaData(metadataBytes);
            }
            catch (Exception e)
            {
                ServiceLog.Error("Failed creating Report MetaData.");
                ServiceLog.Error(e);

                return null;
            }
        }

        private static ReportMetaData CreateReportMetaData(byte[] metadataBytes)
        {
            // Every version is decoded with the same layout: a ushort version at byte 0, Int64
            // ticks at 2, a boolean at 10 and the product byte at 11.
            var version = BitConverter.ToUInt16(metadataBytes, 0);
            switch (version)
            {
                case CurrentVersion:
                default:
                    return new ReportMetaData(version)
                               {
                                   ReportCreateDateTime = new DateTime(BitConverter.ToInt64(metadataBytes, sizeof(UInt16))),
                                   IsGeneratedFromReport = BitConverter.ToBoolean(metadataBytes, 10),
                                   CreatedByProduct = (Product)metadataBytes[11],
                               };

            }
        }

        public void AppendToFile(string reportFilePath)
        {
            // FileMode.Open requires the file to exist, and unlike reading, errors here are not
            // caught.
            using (FileStream reportFileStream = new FileStream(reportFilePath, FileMode.Open, FileAccess.Write))
            {
                reportFileStream.Seek(0, SeekOrigin.End);
                long startAt = reportFileStream.Position;

                byte[] versionNumber = BitConverter.GetBytes(Convert.ToUInt16(Version));
                reportFileStream.Write(versionNumber, 0, versionNumber.Length);

                byte[] reportDateTime = BitConverter.GetBytes(ReportCreateDateTime.Ticks);
                reportFileStream.Write(reportDateTime, 0, reportDateTime.Length);
                reportFileStream.WriteByte(Convert.ToByte(IsGeneratedFromReport));
                reportFileStream.WriteByte((byte)CreatedByProduct);

                // Position minus startAt counts the bytes just written, 2 + 8 + 1 + 1 = 12. That
                // count is written after them as the trailer that ReadFromReportFile reads first.
                byte[] reportSize = BitConverter.GetBytes(Convert.ToUInt32(reportFileStream.Position - startAt));
                reportFileStream.Write(reportSize, 0, reportSize.Length);
            }
        }

        public int Version { get; private set; }

        public DateTime ReportCreateDateTime { get; private set; }

        public bool IsGeneratedFromReport { get; set; }

        public Product CreatedByProduct { get; set; }
        
        public static string GetProductDescriptionString(Product product)
        {
            switch (product)
            {
                case Product.UFED_PA:
                    return "UFED Physical Analyzer";
                case Product.UFED_Reader:
                    return "UFED Reader";
                case Product.QA_Test:
                    return "QA Test Generator";
                default:
                    // Values without a description, including Unknown, are logged as errors and
                    // get a generic text.
                    ServiceLog.Error("Report was generated by uknown product, product value = {0}", (int) product);
                    return "Unknown Product";
            }
        }
    }
}
