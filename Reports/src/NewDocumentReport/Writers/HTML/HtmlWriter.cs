/*
 * Renders report elements to XHTML, either as one file or as one file per page index, and writes
 * the shared stylesheet and icon images beside the output. The constructor registers element
 * writers with a Repo, and every page body is produced by passing elements to _repo.Get. The
 * head's style block is built after the body, from IconRepo icons and the color, border, font
 * size, margin and padding collections exposed by _repo. Split output reads page names and
 * continuation flags from PageRepo.Instance to link consecutive pages through previous and next
 * legends. Each page sets window.name, which other writers target when they open pages by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Common.Resources;
using ReportBase;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Structure;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class HtmlWriter
    {
        /// <summary>
        /// Holds the Report whose cancel and licence flags are checked here, and exposes the color,
        /// border, font size, margin and padding collections read by GetStylesheet.
        /// </summary>
        private readonly Repo _repo;
        /// <summary>
        /// Filtered lazily with Where, so the null check runs again each time the sequence is
        /// enumerated.
        /// </summary>
        private readonly IEnumerable<IElement> _elements;

        /// <summary>
        /// Each writer is added to _repo before any rendering, since every page body is produced
        /// through _repo.Get.
        /// </summary>
        private void RegisterWriters()
        {
            _repo.Register(new HtmlElementWriter());
            _repo.Register(new CaptionWriter());
            _repo.Register(new StringWriter());
            _repo.Register(new StrongWriter());
            _repo.Register(new StackWriter());
            _repo.Register(new TableElementWriter());
            _repo.Register(new IconElementWriter());
            _repo.Register(new WarningWriter());
            _repo.Register(new SmallWriter());
            _repo.Register(new GridWriter());
            _repo.Register(new PairGridWriter());
            _repo.Register(new BorderWriter());
            _repo.Register(new TruncatedCollectionWriter());
            _repo.Register(new TruncatedStringWriter());
            _repo.Register(new ExternalReferenceWriter());
            _repo.Register(new BadgeWriter());
            _repo.Register(new ImageSrcWriter());
            _repo.Register(new InternalReferenceWriter());
            _repo.Register(new TruncatedTableWriter());
            _repo.Register(new OpenLinkElementWriter());
            _repo.Register(new PairStringElementWriter());
            _repo.Register(new ListOfPairStringElementWriter());
            _repo.Register(new ListOfPairStringElementCollectionWriter());
            _repo.Register(new HtmlStringElementWriter());
            _repo.Register(new TwoLinesTimeStampElementWriter());
        }

        public HtmlWriter(IEnumerable<IElement> elements, Report report)
        {
            _repo = new Repo(report);
            RegisterWriters();

            // Null elements are dropped here so page grouping and rendering never see them.
            _elements = elements.Where(i => i != null);
        }

        public void WriteToFile(string path)
        {
            var settings = new XmlWriterSettings();
            // Turns off the XmlWriter check for characters that are invalid in XML, so such text
            // is written instead of raising an error.
            settings.CheckCharacters = false;

            var windowName = Path.GetFileNameWithoutExtension(path);
            // Strips parentheses, commas, underscores and whitespace; for example "Report_(1)"
            // becomes "Report1". The same pattern is applied wherever links open a page by window
            // name.
            var regex = new Regex(@"[\)\,\(_\s]");
            windowName = String.IsNullOrEmpty(windowName) ? "" : regex.Replace(windowName, "");

            // The file is created before rendering; if the report is canceled GetDocument returns
            // null and nothing is written into it.
            using (var writer = XmlWriter.Create(path, settings))
            {
                var doc = GetDocument(windowName);
                if (doc != null)
                {
                    doc.WriteTo(writer);
                }
            }

            // The stylesheet and icons are written only for a report that was not canceled.
            if (!_repo.Report.Canceled)
            {
                this.WriteUsedFiles(path);
            }
        }

        public void WriteToSplittedFiles(string path)
        {
            var xmlWriterDir = Path.GetDirectoryName(path);
            // DefaultIfEmpty makes an empty element list give 0 instead of making Max throw.
            var maxPageIndex = _elements.Select(l => l.PageIndex).DefaultIfEmpty().Max();
            var settings = new XmlWriterSettings();
            settings.CheckCharacters = false;

            var currentSplittedPage = "";
            var pagesDirPath = Path.Combine(xmlWriterDir ?? "", "pages");
            // The pages subfolder is needed only when elements exist beyond page index 0.
            if (maxPageIndex > 0 && !Directory.Exists(pagesDirPath))
                Directory.CreateDirectory(pagesDirPath);

            // Indices with no elements are skipped, so gaps in the page numbering produce no file.
            for (var index = 0; index <= maxPageIndex; index++)
            {
                var pageElements = _elements.Where(e => e.PageIndex == index).ToList();
                if (pageElements.Count() > 0)
                {
                    var isContinued = PageRepo.Instance.IsContinued(index);
                    var wasContinued = PageRepo.Instance.WasContinued(index);
                    // Read before currentSplittedPage is overwritten, so it still holds the file
                    // name of the last page written.
                    var prevSplitted = wasContinued ? currentSplittedPage : "";

                    // The first page goes to the caller's path unless exporting; other pages get
                    // their PageRepo name plus .html, or page{index}.html when unnamed, so index 3
                    // without a name becomes page3.html.
                    if (index == 0 && !PageRepo.Instance.IsExport)
                        currentSplittedPage = "";
                    else
                        currentSplittedPage = string.IsNullOrEmpty(PageRepo.Instance.GetPageName(index)) ? String.Format("page{0}.html", index) : PageRepo.Instance.GetPageName(index) + ".html";


                    // Predicts the next page's file name with the same naming rule, but only when
                    // this page continues onto the next one.
                    var nextSplitted = isContinued ? string.IsNullOrEmpty(PageRepo.Instance.GetPageName(index + 1)) ? String.Format("page{0}.html", index + 1) : PageRepo.Instance.GetPageName(index + 1) + ".html" : "";

                    if (!string.IsNullOrEmpty(prevSplitted) || !string.IsNullOrEmpty(nextSplitted))
                    {
                        var legend = GetPagePreviousNextElement(prevSplitted, nextSplitted);

                        // The same legend element is placed at both the top and the bottom of the
                        // page.
                        pageElements.Insert(0, legend);
                        pageElements.Add(legend);
                    }

                    // Pages after the first live in the pages subfolder, so their stylesheet link
                    // and icon urls step up one folder with ../.
                    bool pathInPagesDirectory = index > 0;
                    var splittedFile = "";
                    if (pathInPagesDirectory)
                    {
                        //Build path to "pages" folder.
                        splittedFile = Path.Combine(pagesDirPath, currentSplittedPage);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(currentSplittedPage))
                        {
                            //Root page (Preview)
                            splittedFile = path;
                        }
                        else
                        {
                            // A named first page, as in export, sits beside the requested file in
                            // the same folder.
                            splittedFile = Path.Combine(xmlWriterDir ?? "", currentSplittedPage);
                        }
                    }

                    using (var writer = XmlWriter.Create(splittedFile, settings))
                    {
                        // The root page's empty name gives an empty window name.
                        var windowName = Path.GetFileNameWithoutExtension(currentSplittedPage);
                        var regex = new Regex(@"[\)\,\(_\s]");
                        windowName = String.IsNullOrEmpty(windowName) ? "" : regex.Replace(windowName, "");
                        GetPage(pageElements, windowName, pathInPagesDirectory).WriteTo(writer);
                    }
                }
            }

            // Resources go beside the requested path, the same folder that holds the pages
            // subfolder.
            this.WriteUsedFiles(path);
        }

        /// <summary>
        /// Builds a two-column grid at half width each, previous link left aligned and next link
        /// right aligned; a missing link becomes an empty string element so the other link keeps
        /// its column.
        /// </summary>
        public IElement GetPagePreviousNextElement(string previousLink, string nextLink)
        {
            var localList = new List<IElement>();
            localList.Add(string.IsNullOrEmpty(previousLink) ?
                                (IElement)StringElement.Empty :
                                new OpenLinkElement(new Strong(ResourceService.GetString("GlobalPreviousRecords")) { Color = Color.Blue }, previousLink));
            localList.Add(string.IsNullOrEmpty(nextLink)
                             ? (IElement)StringElement.Empty :
                             new OpenLinkElement(new Strong(ResourceService.GetString("GlobalNextRecords")) { Color = Color.Blue }, nextLink));
            var header = localList;

            var columnDefs = new ColumnDefs(new double[] { .5, .5 });
            columnDefs.Aligns = new[] { "L", "R" };
            return new Grid(columnDefs, new Row(header));
        }

        private void WriteUsedFiles(string path)
        {
            var outputDir = Path.GetDirectoryName(path);
            // With a bare file name the resources folder is taken relative to the working
            // directory.
            var resourcesDir = string.IsNullOrEmpty(outputDir) ? "resources" : Path.Combine(outputDir, "resources");

            // WriteFile does not create folders, so the resources folder must already exist.
            WriteFile(resourcesDir, "style.css", HtmlResources.screen);

            WriteIcons(outputDir);
        }

        private static void WriteIcons(string dir)
        {
            // CreateDirectory is a no-op when the folder exists; each icon is saved as {Id}.png,
            // the name the .icon-{Id} rules in GetStylesheet point to.
            var dirPath = Path.Combine(dir, "icons");
            Directory.CreateDirectory(dirPath);
            foreach (var icon in IconRepo.Instance.Icons)
                icon.Data.Save(Path.Combine(dirPath, icon.Id + ".png"), ImageFormat.Png);
        }

        private void WriteFile(string dir, string name, string content)
        {
           File.WriteAllText(Path.Combine(dir,name),content);
        }

        /// <summary>
        /// The body is rendered before the cancel flag is checked; a canceled report yields null.
        /// </summary>
        private XDocument GetDocument(string windowName, bool isSplitted = false)
        {
            var html = new XElement("html");
            var head = GetHeader(windowName, isSplitted);
            html.Add(head);
            html.Add(GetBody());
            // The stylesheet is built only after the body, so it reads _repo's style collections
            // after every element writer has run.
            if (!_repo.Report.Canceled)
            {
                // will be insert into HEAD element
                head.Add(GetStylesheet());
                var document = new XDocument();
                // Declares the XHTML 1.0 Transitional doctype; only single-file output gets it,
                // since GetPage returns a bare html element.
                document.AddFirst(new XDocumentType("html", "-//W3C//DTD XHTML 1.0 Transitional//EN",
                          "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd",
                          null));
                document.Add(html);
                return document;
            }
            return null;
        }

        private XElement GetBody()
        {
            var body = new XElement("body");
            var divOuter = new XElement("div", new XAttribute("id", "page"));

            body.Add(divOuter);

            divOuter.Add(new XElement("div",
                                      new XAttribute("id", "content"),                                      
                                      _repo.Get(_elements)));

            // The training-only footer is added only for an academic licence on a single report.
            if (_repo.Report.IsAcademicVersion && _repo.Report.IsSingleReport)
            {
                divOuter.Add(new XElement("div", new XAttribute("class", "divFooter"), ResourceService.GetString("EducationalLicenseForTrainingOnly")));
            }

            return body;
        }

        /// <summary>
        /// Builds one split page like GetDocument but with no doctype and no cancel check;
        /// isSplitted selects the ../ relative paths.
        /// </summary>
        private XElement GetPage(IEnumerable<IElement> pageElements, string windowName, bool isSplitted)
        {
            var html = new XElement("html");
            var head = GetHeader(windowName, isSplitted);
            html.Add(head);

            var body = new XElement("body");
            var divOuter = new XElement("div", new XAttribute("id", "page"));
            body.Add(divOuter);

            divOuter.Add(new XElement("div",
                                      new XAttribute("id", "content"),
                                      _repo.Get(pageElements)));

            // As in GetDocument, the style block joins the head only after the body has been
            // rendered.
            html.Add(body);

            // will be insert into HEAD element
            head.Add(GetStylesheet(isSplitted));            
            return html;
        }

        private XElement GetHeader(string windowName, bool isSplitted = false)
        {
            // Sets the browser window name so links that call window.open with the same name reuse
            // this window instead of opening another.
            var windowNameScript = new XElement("script",
                new XAttribute("type", "text/javascript"),
                (String.Format("window.name=\"{0}\";", windowName))                
                ) ;
            
            // The stylesheet link is relative; split pages in the pages folder step up one level
            // to reach resources.
            return new XElement("head",windowNameScript,
                new XElement("title", ResourceService.GetString("ReportsDocumentReportDocumentReportExtractionReport")),
                new XElement("meta",
                             new XAttribute("http-equive", "Content-Type"),
                             new XAttribute("content", "text/html; charset=UTF-16")),
                new XElement("link",
                             new XAttribute("rel", "stylesheet"),
                             new XAttribute("href", isSplitted ? @"../resources/style.css" : @"resources/style.css"),
                             new XAttribute("type", "text/css"),
                             new XAttribute("media", "all"))
                             );
        }
        /// <summary>
        /// Emits CSS classes for each icon and each style value held by _repo, for example
        /// .s10{font-size:10pt} for font size 10, .m5{margin:5px} for margin 5 and .p5{padding:5px}
        /// for padding 5.
        /// </summary>
        private XElement GetStylesheet(bool splittedFile = false)
        {
            var style = new XElement("style",
                                     new XAttribute("type", "text/css"),
                                     new XAttribute("media", "all"));

            var builder = new StringBuilder();
            // Icon rules point at icons/{Id}.png, or ../icons/{Id}.png on split pages, matching
            // the files WriteIcons saves.
            foreach (var icon in IconRepo.Instance.Icons)
                builder.AppendLine(String.Format(".icon-{0}", icon.Id) +
                                   "{\nbackground-image: " + String.Format(@"url({0}icons/{1}.png);", splittedFile ? "../" : "", icon.Id) + "\nbackground-size:1.4em;}");

            // Each entry maps a color to a class name; a color with R, G, B of 255, 0, 0 under
            // class name n gives .n{color:RGB(255,0,0)}.
            foreach (var colorKey in _repo.ColorKeys)
            {
                var color = colorKey.Key;
                builder.AppendLine(String.Format(@".{0}", colorKey.Value) + @"{color:" + String.Format("RGB({0},{1},{2})", color.R, color.G, color.B) + "}");
            }

            foreach (var colorKey in _repo.BgColorKeys)
            {
                var color = colorKey.Key;
                // Background classes also color the cells of any table row that carries the class.
                builder.AppendLine(String.Format(@".{0}, tr.{0} td", colorKey.Value) + @"{background:" + String.Format("RGB({0},{1},{2})", color.R, color.G, color.B) + "}");
            }

            foreach (var borderKey in _repo.Borders)
            {
                var border = borderKey.Key;
                // The border's own Key names the side, so side top with width 1 and a black color
                // gives border-top:1px solid RGB(0,0,0).
                builder.AppendLine(String.Format(@".{0}", borderKey.Value) + @"{border-" + border.Key + ":" + String.Format("{0}px solid RGB({1},{2},{3})", border.Value.Width, border.Value.Color.R, border.Value.Color.G, border.Value.Color.B) + "}");
            }

            foreach (var fontSize in _repo.FontSizes)
            {
                builder.AppendLine(".s" + fontSize + "{font-size:" + fontSize + "pt}");
            }

            foreach (var margin in _repo.Margins)
            {
                builder.AppendLine(".m" + margin + "{margin:" + margin + "px}");
            }

            foreach (var padding in _repo.Paddings)
            {
                builder.AppendLine(".p" + padding + "{padding:" + padding + "px}");
            }

            style.Add(builder.ToString());

            return style;
        }
    }
}
