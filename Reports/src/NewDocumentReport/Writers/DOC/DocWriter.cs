/*
 * Turns a sequence of report elements into a DOCX file with Aspose.Words. A DocWriter builds one
 * Document and one DocumentBuilder and hands both, with the report, to its Repo, whose registered
 * element writers all draw through that shared builder. WriteToFile writes the elements in order,
 * adds a page-number footer, sets margins and table widths in every section, and saves to memory
 * before copying the bytes to the target path. A cancelled or failed report stops the run with
 * false. A not-enough-space error frees everything through Clear and is rethrown, while other
 * errors are logged and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements;
using Services.Logger;
using Utils.ExceptionExtension;
using Common.Resources;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class DocWriter
    {
        private Document _document;
        private DocumentBuilder _builder;

        /// <summary>
        /// Holds the registered writers plus the document, builder and report they share; Clear
        /// sets it to null, after which this instance cannot write again.
        /// </summary>
        private Repo _repo = new Repo();
        private IEnumerable<IElement> _elements;

        /// <summary>
        /// Only registers writers; _elements and the report stay unset, so WriteToFile needs the
        /// two-argument constructor.
        /// </summary>
        public DocWriter()
        {
            RegisterWriters();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so writers are registered before the elements
        /// and report are stored.
        /// </summary>
        public DocWriter(IEnumerable<IElement> elements, ReportBase.Report report) : this()
        {
            // Where is deferred, so null elements are dropped while WriteToFile iterates, not
            // here.
            _elements = elements
                .Where(e => e != null);
            _repo.Report = report;
        }

        /// <summary>
        /// Returns true only when the document was saved, and false on cancellation, report failure
        /// or a logged error; a non-empty password encrypts the saved DOCX.
        /// </summary>
        public bool WriteToFile(string path, string password = null)
        {
            var docGenerationStage = ResourceService.GetString("ReportsNewDocumentReportNewDocumentReportWritingReportDOCElements");

            this._document = new Document();
            // DefaultFontName is a static FontSettings property, so this setting reaches beyond
            // this one document.
            Aspose.Words.Fonts.FontSettings.DefaultFontName = this._repo.InstalledFont;

            this._builder = new DocumentBuilder(this._document);
            _builder.Font.Name = this._repo.InstalledFont;
            // Element writers reach the document only through the repo, so builder and document
            // must be set on it before the first Write.
            this._repo.DocumentBuilder = this._builder;

            this._repo.Document = this._document;

            // Only the first section is set to portrait A4 here.
            var firstSection = this._document.FirstSection;
            firstSection.PageSetup.Orientation = Orientation.Portrait;
            firstSection.PageSetup.PaperSize = PaperSize.A4;
            
            foreach (IElement element in this._elements)
            {
                // Checked before each element, so a cancel takes effect between elements.
                if (this._repo.Report.Canceled || this._repo.Report.IsFailed) return false;
                try
                {
                    this._repo.Write(element);
                    // Writers such as IconElementWriter leave the cursor inside a table cell;
                    // moving to the end makes the next element start after everything already
                    // written.
                    this._repo.DocumentBuilder.MoveToDocumentEnd();
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                    
                    // Only a not-enough-space error escapes, after Clear drops the document and
                    // repo; any other error stops writing and returns false without saving the
                    // partial document.
                    if (ex.IsNotEnoughSpace()) 
                    {
                        // clean up allocated memory and resources if there is no enough space in the temporary folder
                        Clear();
                        throw;
                    }
                    return false;
                }
            }

            // Built after the body, so the builder, now at the document end, edits the primary
            // footer of the current section.
            this._repo.DocumentBuilder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            // A borderless one-row table holds an optional caption cell and the page-number cell.
            var table = this._repo.DocumentBuilder.StartTable();
            table.ClearBorders();
            // Formatting set on the builder applies to the cells and text inserted after it.
            this._repo.DocumentBuilder.CellFormat.PreferredWidth = PreferredWidth.FromPercent(100);
            this._repo.DocumentBuilder.Font.Size = 8;
            this._repo.DocumentBuilder.Font.Bold = true;
            
            // Caption:
            Aspose.Words.Tables.Cell cellCaption;
            // Page:
            Aspose.Words.Tables.Cell cellPage;

            // Academic single reports get a first cell with the educational-license text;
            // otherwise the row has only the page cell.
            if (_repo.Report.IsAcademicVersion && _repo.Report.IsSingleReport)
            {
                cellCaption = this._repo.DocumentBuilder.InsertCell();
                cellCaption.CellFormat.Borders.ClearFormatting();
                
                this._repo.DocumentBuilder.Write(ResourceService.GetString("EducationalLicenseForTrainingOnly"));
            }

            cellPage = this._repo.DocumentBuilder.InsertCell();
            cellPage.CellFormat.Borders.ClearFormatting();
            
            // A PAGE field shows the current page number, right-aligned in its cell.
            this._repo.DocumentBuilder.InsertField("PAGE", "");
            this._repo.DocumentBuilder.CurrentParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Right;

            this._repo.DocumentBuilder.EndRow();
            this._repo.DocumentBuilder.EndTable();
            
            // Margins and header distance are in points: 30 on every side, with the header 5 from
            // the edge. Each body table is stretched to full width, and LinkToPrevious(false)
            // detaches each section's headers and footers from the previous section's.
            foreach(Aspose.Words.Section section in this._document.Sections)
            {
                section.PageSetup.BottomMargin = 30;
                section.PageSetup.TopMargin = 30;
                section.PageSetup.LeftMargin = 30;
                section.PageSetup.RightMargin = 30;
                foreach(var item in section.Body.Tables)
                {
                    var bodyTable = (Table)item;
                    bodyTable.PreferredWidth = PreferredWidth.FromPercent(100);
                }
                section.PageSetup.DifferentFirstPageHeaderFooter = false;
                section.PageSetup.HeaderDistance = 5;
                section.HeadersFooters.LinkToPrevious(false);
            }

            // Rechecked after layout, so a cancel or failure during the footer and section work
            // still prevents any file from being created.
            if (this._repo.Report.Canceled) return false;
            if (this._repo.Report.IsFailed) return false;

            // The output folder serves as Aspose's TempFolder during the save, so temporary save
            // data is written there.
            var tempDirectory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(password))
            {
                try
                {
                    // Both save paths render to memory first and create the file only after Save
                    // succeeds, so a failed save leaves any existing file at path untouched.
                    var saveOptions = new OoxmlSaveOptions(SaveFormat.Docx) { Password = password };
                    saveOptions.TempFolder = tempDirectory;

                    using (var memoryStream = new MemoryStream())
                    {
                        this._document.Save(memoryStream, saveOptions);
                        using (var fileStream = System.IO.File.Create(path))
                        {
                            // Save leaves the memory stream at its end; CopyToFile rewinds it,
                            // which is why the copy is not empty.
                            CopyToFile(memoryStream, fileStream, 8192);
                        }
                    }
                }
                #region Catch
                catch (Exception ex)
                {
                    ServiceLog.Error(ex);
                    if (ex.IsNotEnoughSpace())
                    {
                        // clean up allocated memory and resources if there is no enough space in the temporary folder
                        Clear();
                        throw;
                    }
                    return false;
                }
                #endregion
                return true;
            }
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    SaveFormat saveFormat = SaveFormat.Docx;
                    OoxmlSaveOptions ooxmlSaveOptions = new OoxmlSaveOptions(saveFormat);

                    ooxmlSaveOptions.TempFolder = tempDirectory;
                    this._document.Save(memoryStream, ooxmlSaveOptions);
                    using (var fileStream = System.IO.File.Create(path))
                    {
                        CopyToFile(memoryStream, fileStream, 8192);
                    }
                }
                return true;
            }
            #region Catch
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                if (ex.IsNotEnoughSpace())
                {
                    // clean up allocated memory and resources if there is no enough space in the temporary folder
                    Clear();
                    throw;
                }
                return false;
            }
            #endregion
        }

        /// <summary>
        /// Copies all of src from its start to dst in bufferSize chunks, then flushes dst. A
        /// seekable src is rewound to 0 and afterwards returned to its old position; a non-seekable
        /// one must already be at 0 or an Exception is thrown. Example: 20,000 bytes with an 8192
        /// buffer are read as 8192, 8192 and 3616, then a read of 0 ends the loop after a
        /// zero-length write.
        /// </summary>
        public void CopyToFile(Stream src, Stream dst, int bufferSize)
        {
            var buf = new byte[bufferSize];
            long srcPosition = src.Position;
            if (src.CanSeek)
                src.Seek(0, SeekOrigin.Begin);
            else if (srcPosition != 0L)
            {
                throw new Exception("Stream must support seeking or be at position 0");
            }
            long num = src.Length;
            int count;
            do
            {
                count = src.Read(buf, 0, buf.Length);
                dst.Write(buf, 0, count);
                num -= count;
            } while (count != 0);
            dst.Flush();
            if (!src.CanSeek)
                return;
            src.Seek(srcPosition, SeekOrigin.Begin);
        }
        /// <summary>
        /// Registers one instance of each element writer with _repo. It runs on every constructor
        /// path, and HtmlStringElementWriter relies on the StringWriter registered here through
        /// repo.Get.
        /// </summary>
        private void RegisterWriters()
        {
            _repo.Register(new HtmlElementWriter());
            _repo.Register(new CaptionWriter());
            _repo.Register(new StringWriter());
            _repo.Register(new StackWriter());
            _repo.Register(new TableElementWriter());
            _repo.Register(new StrongWriter());
            _repo.Register(new IconElementWriter());
            _repo.Register(new GridWriter());
            _repo.Register(new ImageScrWriter());
            _repo.Register(new BadgeWriter());
            _repo.Register(new ExternalReferenceWriter());
            _repo.Register(new WarningWriter());
            _repo.Register(new InternalReferenceWriter());
            _repo.Register(new SmallWriter());
            _repo.Register(new BorderWriter());
            _repo.Register(new TruncatedStringWriter());
            _repo.Register(new PairGridWriter());
            _repo.Register(new PairStringElementWriter());
            _repo.Register(new ListOfPairStringElementWriter());
            _repo.Register(new ListOfPairStringElementCollectionWriter());
            _repo.Register(new HtmlStringElementWriter());
            _repo.Register(new TwoLinesTimeStampElementWriter());
        }

        // clean up allocated memory and resources
        public void Clear()
        {
            // Nulls the document, builder, element list and repo, emptying the repo's writers and
            // shared references first; afterwards WriteToFile cannot run on this instance.
            _document = null;

            if (this._repo != null)
            {
                this._repo.Report = null;
                this._repo.Document = null;
                this._repo.DocumentBuilder = null;
                this._repo.ClearWriters();
                this._repo = null;
            }
            _builder = null;

            if (this._elements != null)
                _elements = null;
        }
    }
}
