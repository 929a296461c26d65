using System;
using System.Collections.Generic;
using System.IO;
using Common.Resources;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Reports.NewDocumentReport.Elements;
using IElement = Reports.NewDocumentReport.Elements.IElement;



namespace Reports.NewDocumentReport.Writers.PDF
{
	/// <summary>
	/// Write PDFReport object to pdf file
	/// </summary>
    public class PDFWriter : IDisposable 
    {
        #region fields
        // the pdf document
        private Document _document;
        private FileStream _fileStream;
        // the pdf writer
        private PdfWriter _writer;
        // the repository for everything we need
        private Repo _repo;
        // The root element of the report.
        Chapter mainChapter;
        #endregion
        #region Properties
        private IEnumerable<IElement> _elements;
        #endregion

		/// <summary>
		/// Constructor for PdfWriter
		/// </summary>
        public PDFWriter()
        {
            _repo = new Repo();
            // The single chapter holds the report section and its bookmark title.
            mainChapter = new Chapter(1)
                     {
                         BookmarkTitle = ResourceService.GetString("ReportsDocumentReportDocumentReportExtractionReport"),
                         BookmarkOpen = true
                     };
            RegisterWriters();
        }

        /// <summary>
        /// This functions registers all different elements for PDF generation
        /// </summary>
        private void RegisterWriters()
        {
	        _repo.Register(new HtmlElementWriter());
			_repo.Register(new CaptionWriter());
			_repo.Register(new StringWriter());
            _repo.Register(new StackWriter());
            _repo.Register(new TableWriter());
            _repo.Register(new StrongWriter());
            _repo.Register(new HeaderWriter());
            _repo.Register(new IconWriter());
            _repo.Register(new GridWriter());
            _repo.Register(new ImageWriter());
            _repo.Register(new BadgeWriter());
            _repo.Register(new ExternalReferenceWriter());
            _repo.Register(new WarningWriter());
            _repo.Register(new InternalReferenceWriter());
            _repo.Register(new PairGridWriter());
            _repo.Register(new SmallWriter());
            _repo.Register(new BorderWriter());
            _repo.Register(new TruncatedStringWriter());
            _repo.Register(new ImageSrcWriter());
            _repo.Register(new TrucatedTableWriter());
	        _repo.Register(new PairStringElementWriter());
	        _repo.Register(new ListOfPairStringElementWriter());
	        _repo.Register(new ListOfPairStringElementCollectionWriter());
	        _repo.Register(new HtmlStringElementWriter());
	        _repo.Register(new TwoLinesTimeStampElementWriter());
        }

		/// <summary>
		/// Constructor for PdfWriter
		/// </summary>
		/// <param name="elements"></param>
		/// <param name="report"></param>
        public PDFWriter(IEnumerable<IElement> elements, ReportBase.Report report)
            : this()
        {
            _elements = elements;
            _repo.Report = report;
            if (report is PDFReport && ((PDFReport)report).FontFamilyData != null)
            {
                var fontPath = ((PDFReport)report).FontFamilyData.FontRegularPath;
                if (!string.IsNullOrEmpty(fontPath))
                {
                    _repo.FontPath = fontPath;
                }
            }
        }

		/// <summary>
		/// get writer
		/// </summary>
		public PdfWriter GetWriter
		{
			get
			{
				return _writer;
			}
		}

		/// <summary>
		/// Menthod to write document to pdf file
		/// </summary>
		/// <param name="path"></param>
		public void WriteToFile(string path, string password = null, bool isAcademicVersion = false)
		{
			// Training versions get a 30 pt bottom margin instead of 15, which leaves room for the
			// footer notice.
			_document = new Document(PageSize.A4, 15, 15, 15, isAcademicVersion? 30:15); //for training version we need more place for watermarks

			try
			{
				// A report that is already cancelled returns before any file is created.
				if ( _repo.Report != null && _repo.Report.Canceled)
				{
					return;
				}

				// step 2: we create a _writer that listens to the _document
				// and send report to a file
				_fileStream = new FileStream(path, FileMode.Create);
				// FileMode.Create overwrites an existing file at this path.
				_writer = PdfWriter.GetInstance(_document, _fileStream);
				var edyText = isAcademicVersion ? ResourceService.GetString("EducationalLicenseForTrainingOnly") : null;
				// The page event and encryption must be set before Open so they take effect from
				// the first page.
				_writer.PageEvent = new PdfPage(edyText);
				_writer.ViewerPreferences = PdfWriter.PageModeUseOutlines;

				if (!string.IsNullOrEmpty(password))
				{
					// The same password is used as user and owner password. Only printing, copying
					// and screen readers are allowed.
					_writer.SetEncryption(true, password, password, PdfWriter.ALLOW_PRINTING | PdfWriter.ALLOW_COPY | PdfWriter.ALLOW_SCREENREADERS);
				}

				// step 3: we open the _document
				_document.Open();
				// step 4: we first create the structure
				Section section = mainChapter.AddSection(
						new Paragraph(ResourceService.GetString("ReportsDocumentReportDocumentReportExtractionReport"),
						FontFactory.GetFont(BaseFont.HELVETICA, 4, BaseColor.White)));
				section.BookmarkTitle = ResourceService.GetString("ReportsDocumentReportDocumentReportExtractionReport");

				_repo.Writer = _writer;
                _repo.Document = _document;
                // A 1000 px layout width is converted to points, minus the left and right margins.
                // This is the width every element is laid out against.
                _repo.PdfPageWidth = _repo.PixelsToPoints(1000) - _document.LeftMargin - _document.RightMargin;

				StructureWritingWithBookmarks(_elements);
			}
			catch (Exception e)
			{
				// Errors are logged and rethrown. The caller then skips SaveDocumentToFile, so the
				// partly written document is closed here first.
				global::Services.Logger.ServiceLog.Error(string.Format("PdfWriter.WriteToFile(): {0}", e.StackTrace));
				Console.WriteLine(e.Message);
				SaveDocumentToFile();
				throw;
			}
		}

        /// <summary>
        /// structure writing with bookmarks
        /// </summary>
        /// <param name="elements"></param>
        private void StructureWritingWithBookmarks(IEnumerable<IElement> elements)
        {
            try
            {
                // root is replaced after every bookmark, so each parent lookup starts from the
                // most recent outline.
                PdfContentByte cd = _repo.Writer.DirectContent;
                PdfWriter writer = cd.PdfWriter;
                PdfOutline root = cd.RootOutline;
                foreach (var item in elements)
                {
                    if (_repo == null)
                    {
                        return;
                    }
                    if (_repo.Report.Canceled)
                    {
                        return;
                    }

                    try
                    {
                        var element = _repo.Get(item, _repo.PdfPageWidth);
                        if (element != null)
                        {
							if (_repo.Report.Canceled)
							{
								return;
							}
							if (!string.IsNullOrEmpty(element.BookmarkTitle))
                            {
                                global::Services.Logger.ServiceLog.Info($"Parsing {element.BookmarkTitle} to PDF");

                                // An element with a bookmark starts on a new page when less than
                                // 350 pt of vertical space remains.
                                if (_repo.Writer.GetVerticalPosition(true) < 350) //if not enough place at the current page
                                {
                                    _repo.Document.NewPage();
                                }
                                else if (element.AddSpaceBefore)
                                {
                                    _repo.Document.Add(new Paragraph(new Chunk("  \n")));
                                }
                                // The destination and page number are taken before the element is
                                // written, so the bookmark points to its top.
                                var pdfDestination = new PdfDestination(PdfDestination.XYZ, 0, _repo.Writer.GetVerticalPosition(true), 1f);

                                var currentPageNumber = _repo.GetCurrentPageNumber();
                                _repo.FlushToDocument(element);
                                var newOutlineParent = FindParentOutlineByLevel(element.BookmarkLevel, root);
                                var outline = new PdfOutline(newOutlineParent, PdfAction.GotoLocalPage(currentPageNumber, pdfDestination, writer), element.BookmarkTitle);
                                root = outline;
                                _repo.Writer.Flush();
                            }
                            else
                            {
                                _repo.FlushToDocument(element);
                                _repo.Writer.Flush();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing element is logged and skipped, and the loop moves on to the
                        // next one.
                        global::Services.Logger.ServiceLog.Error(string.Format("PDFWriter.StructureWriteingWithBookmarks(): {0}", e.StackTrace));                          
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        /// <summary>
        /// The root outline is level 0, so an element at level n needs a parent at level n.
        /// Example: the current outline is at level 3 and the element level is 1. The wanted level
        /// is 2, so the walk climbs to the level-2 ancestor and returns its parent. Levels of 0 or
        /// more always stop at the root.
        /// </summary>
        private static PdfOutline FindParentOutlineByLevel(int level, PdfOutline currentOutline)
        {
            var wantedLevel = level + 1;

            if (wantedLevel > currentOutline.Level)
                return currentOutline;

            if (currentOutline.Level == wantedLevel)
                return currentOutline.Parent;

            return FindParentOutlineByLevel(level, currentOutline.Parent);
        }

        public void RunTaskForOneElement(IElement elem)
        {
            
        }

        /// <summary>
        /// save document to file and dispose of it
        /// </summary>
        public void SaveDocumentToFile()
        {
            try
            {
                if (_document != null && _document.IsOpen())
                {
                    // Closing the document writes out the remaining pages before the writer and
                    // stream are released.
                    _document.Close();
                    _document = null;
                }
            }
            catch (Exception e)
            {
                global::Services.Logger.ServiceLog.Error(string.Format("PDFWriter.SaveDocumnetToFile(): {0}", e.Message));            
            }

            DisposeDocumentWriter();
        }

        /// <summary>
        /// Dispose of document writer
        /// </summary>
        private void DisposeDocumentWriter()
        {
            // now that the cancel calls have all been callled we NULL the elements and Report
            // this way we don't deal with null objects
            _elements = null;
            // After this the instance cannot write again, because _repo is null.
            _repo = null;
            if (_writer != null)
            {
                try
                {
                    _writer.Close();
                }
                catch (Exception)
                {
                    //if flush get a core exception (maybe wats really close) we don't want to let it bubble up so we catch it here.
                    
                }
                _writer = null;
            }

            // The file stream is closed after the writer, so the writer's final output reaches the
            // file first.
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream.Dispose();
            }
        }

        public void Dispose()
        {
            DisposeDocumentWriter();
        }
    }
}
