// Stand-in, written for this project, for the spreadsheet library's workbook: its sheets and its saving,
// handed on to NPOI (see NpoiWriter), and to EPPlus to encrypt an xlsx with a password.
using System;
using System.IO;

namespace Aspose.Cells
{
    public enum SaveFormat
    {
        Xlsx,
        Excel97To2003,
        /// <summary>No served library writes OpenDocument spreadsheets: saving in it throws.</summary>
        Ods
    }

    public enum EncryptionType
    {
        Compatible
    }

    public class SaveOptions
    {
        protected SaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
        }

        internal SaveFormat SaveFormat { get; private set; }
    }

    public class OoxmlSaveOptions : SaveOptions
    {
        public OoxmlSaveOptions(SaveFormat saveFormat)
            : base(saveFormat)
        {
        }

        /// <summary>Kept for callers; this workbook defines no cell names, so there are none to export.</summary>
        public bool ExportCellName { get; set; }
    }

    public class WorkbookSettings
    {
        internal WorkbookSettings()
        {
        }

        /// <summary>The password the saved file is to be opened with; see Workbook.Save.</summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// Stand-in for the library's own licence file call. The stand-in needs no licence, so SetLicense
    /// accepts the call and does nothing: it checks no licence and reports none as checked. It is not
    /// this product's licence check.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            Worksheets.Insert(0, SheetType.Worksheet);
            Settings = new WorkbookSettings();
        }

        public WorksheetCollection Worksheets { get; private set; }
        public WorkbookSettings Settings { get; private set; }

        /// <summary>
        /// The options only matter for a workbook with a password, which EPPlus encrypts in its own
        /// way (see Save), so they are not kept.
        /// </summary>
        public void SetEncryptionOptions(EncryptionType encryptionType, int keyLength)
        {
        }

        public void Save(string fileName, SaveOptions options)
        {
            Save(fileName, options.SaveFormat);
        }

        /// <summary>
        /// Writes xlsx or xls through NPOI; an xlsx with a password is then encrypted by EPPlus. Any
        /// other workbook with a password is not written at all: an unprotected file must not stand
        /// in for a protected one. Ods has no served writer; both throw NotSupportedException.
        /// </summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            if (!string.IsNullOrEmpty(Settings.Password) && saveFormat != SaveFormat.Xlsx)
            {
                throw new NotSupportedException("Password-protected workbooks other than xlsx cannot be written: EPPlus encrypts xlsx alone.");
            }
            if (saveFormat == SaveFormat.Ods)
            {
                throw new NotSupportedException("OpenDocument spreadsheets cannot be written: no served library writes them.");
            }
            using (var stream = new MemoryStream())
            {
                NpoiWriter.Write(this, saveFormat == SaveFormat.Xlsx, stream);
                if (string.IsNullOrEmpty(Settings.Password))
                {
                    File.WriteAllBytes(fileName, stream.ToArray());
                    return;
                }
                stream.Position = 0;
                using (var package = new OfficeOpenXml.ExcelPackage(stream))
                {
                    package.SaveAs(new FileInfo(fileName), Settings.Password);
                }
            }
        }
    }
}
