/*
 * Builds a spreadsheet report (xlsx, xls or ods) from the active groups of the report set, with
 * one worksheet for each sheet definition found by reflection. SaveInternal picks the format, may
 * turn bookmarked entities into extra set groups, creates and orders the sheet objects, then calls
 * GenerateExcelSheet. GenerateExcelSheet fills a fresh Workbook sheet by sheet with numbered data
 * rows, column headers and styles, and a title. It then wraps each sheet's data in a styled table,
 * adds back-links from rows to the last worksheet, applies an optional password and saves. The
 * static ReportPath and BookmarkedRowsPlaces are shared by all instances; the bookmark map is
 * cleared at the start of each generation and filled as rows are written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Aspose.Cells;
using Aspose.Cells.Tables;
using Common.Resources;
using Data;
using Data.Analytics;
using Data.Models;
using Logic;
using ReportBase;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using Reports.NewExcelReport.Worksheets;
using Services;
using Services.Logger;
using Utils.ExceptionExtension;
using Path = System.IO.Path;

namespace Reports.NewExcelReport
{
    [ReportInfoAttribute("excel")]
    public class NewExcelReport : Report
    {
        /// <summary>
        /// Set by SaveInternal before any rows are written; WriteModelRows strips it from hyperlink
        /// paths to turn them into paths relative to the report folder, so it must hold the current
        /// target before generation starts.
        /// </summary>
        public static string ReportPath { get; set; }

        /// <summary>
        /// Pixel bounds applied only to auto-sized columns, after AutoFitColumn has measured the
        /// header and data already written.
        /// </summary>
        private const int MAX_COL_WIDTH = 300;
        private const int MIN_COL_WIDTH = 70;

        /// <summary>
        /// Built-in number format indices that SetColStyle assigns to whole columns for date, text
        /// and numeric column types respectively.
        /// </summary>
        private const int DATE_FORMAT_NUMBER = 27;
        private const int TEXT_FORMAT_NUMBER = 49;
        private const int NUMERIC_FORMAT_NUMBER = 1;

        /// <summary>
        /// Maps a bookmark id to the sheet cell link and tab name of the first row that carried it;
        /// static, so one generation at a time owns it, and GenerateExcelSheet clears it before
        /// writing.
        /// </summary>
        private static readonly Dictionary<int, BookmarkInfo> BookmarkedRowsPlaces = new Dictionary<int, BookmarkInfo>();

        private Workbook _doc;
        /// <summary>
        /// First data row index: 3 in academic builds, 2 otherwise. The header row is the row just
        /// above it and the title sits above that, so every row and table computation below derives
        /// from this value.
        /// </summary>
        private readonly int _startContentRowIndex;
        private IEnumerable<IModelSheet> _modelSheets;

        /// <summary>
        /// Returns null for an unknown id. The map is filled while rows are written, so a lookup
        /// during generation sees only bookmarks from sheets and rows written before it.
        /// </summary>
        public static BookmarkInfo GetBookmarkInfoById(int id)
        {
            if (!BookmarkedRowsPlaces.ContainsKey(id))
            {
                return null;
            }

            return BookmarkedRowsPlaces[id];
        }

        /// <summary>
        /// Registers the report's configuration options with their defaults (placeholder ".",
        /// OpenOffice flag on, the others off) and fixes the row layout for the build type.
        /// </summary>
        public NewExcelReport()
        {
            ConfigurationOptions["UnprintableCharsPlaceholder"] = new ConfigOption(ResourceService.GetString("ReportsExcelReportExcelReportUnprintableCharactersPlaceholder"))
            {
                Description = ResourceService.GetString("ReportsExcelReportExcelReportUnprintableCharactersPlaceholderDescription"),
                DefaultValue = "."
            };
            ConfigurationOptions["OpenOfficeComplaint"] = new ConfigOption(ResourceService.GetString("ReportsExcelReportExcelReportOpenOfficeComplaint"))
            {
                DefaultValue = true
            };

            ConfigurationOptions["ContactIdentificationData"] = new ConfigOption(ResourceService.GetString("ReportsExcelReportExcelReportContactIdentificationData"))
            {
                DefaultValue = false
            };

            ConfigurationOptions["IncludeMapAddress"] = new ConfigOption(ResourceService.GetString("ReportBaseIncludeMapAddress"))
            {
                DefaultValue = false
            };

            ConfigurationOptions["ShowFullDeletedState"] = new ConfigOption(ResourceService.GetString("ReportsDocumentReportDocumentReportShowFullDeletedState"))
            {
                DefaultValue = false
            };
             
            _startContentRowIndex = IsAcademicVersion ? 3 : 2;
        }

        public string UnprintableCharsPlaceholder { get; set; }
        public OutputFileFormat FileFormat { get; set;}
        public bool OpenOfficeComplaint { get; set;}
        public bool ContactIdentificationData { get; set; }
        public bool ShowFullDeletedState { get; set; }

        /// <summary>
        /// Maps FileFormat to the output extension; SaveInternal always sets one of the three
        /// handled formats first, so the throwing branch is reached only if FileFormat is set to
        /// another value elsewhere.
        /// </summary>
        private string FileExtension
        {
            get
            {
                switch (FileFormat)
                {
                    case OutputFileFormat.Excel:
                        return "xlsx";
                    case OutputFileFormat.ExcelXls:
                        return "xls";
                    case OutputFileFormat.Ods:
                        return "ods";
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Turns any cell value into text with control characters handled by
        /// RemoveUnprintableChars; null becomes an empty string instead of throwing.
        /// </summary>
        private string ToString(object obj)
        {
            if (obj == null)
            {
                return "";
            }

            return RemoveUnprintableChars(obj.ToString());
        }

        private string RemoveUnprintableChars(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }

            string unprintableCharPlaceholder = UnprintableCharsPlaceholder;

            StringBuilder sb = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                if ((c >= 32) || (c == '\t'))
                {
                    sb.Append(c);
                }
                else if ((c == '\r') || (c == '\n'))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(unprintableCharPlaceholder);
                }
            }

            var text = sb.ToString();
            // Only CR and LF are trimmed for this test, so text of spaces or tabs alone is still
            // returned as is.
            if (text.Trim(new[] { '\r', '\n' }).Length == 0)
            {
                return "";
            }

            return text;
        }

        /// <summary>
        /// An iterator: nothing below runs until the caller enumerates the result. At most one path
        /// is yielded, and none when sheet creation fails or the report is canceled.
        /// </summary>
        protected override IEnumerable<string> SaveInternal(string path)
        {
            var license = new License();
            license.SetLicense("Aspose.Cells.lic");

            // The report's directory name selects the format; any name other than the two listed
            // falls back to xlsx.
            switch (ReportInfo.DirectoryName)
            {
                case "excelXls":
                    FileFormat = OutputFileFormat.ExcelXls;
                    break;
                case "excelOds":
                    FileFormat = OutputFileFormat.Ods;
                    break;
                default:
                    FileFormat = OutputFileFormat.Excel;
                    break;
            }

            ReportPath = path;
            if (IsSingleReport)
            {
                // Must run before CreateModelSheets, because the set groups it adds are what the
                // sheet objects later find content in.
                AddOwnerSetForEntityBookmarks();
            }
            SaveDataFiles(false);

            CreateModelSheets();

            // Stops before any workbook is built; GenerateExcelSheet may still set IsFailed
            // itself, yet the path is yielded afterwards either way.
            if (IsFailed || Canceled)
            {
                yield break;
            }

            var filename = string.Format("{0}.{1}", FileName, FileExtension);
            var targetFilePath = Path.Combine(TargetPath, filename);

            GenerateExcelSheet(targetFilePath, Password);

            yield return targetFilePath;
        }

        /// <summary>
        /// For a single report, regroups the entities of the active EntityBookmark group so they
        /// get their own sheets. Model entities are grouped by exact runtime type into a SetGroup
        /// of that type. Nodes are grouped by their first tag into TaggedNodeGroups. Nodes without
        /// tags and any other entity types are skipped, so entities of types A, A and B yield two
        /// model groups.
        /// </summary>
        private void AddOwnerSetForEntityBookmarks()
        {
            if (IsSingleReport)
            {
                var bookmarkGroup = Set.ActiveGroups.FirstOrDefault(g => g.Type == typeof(EntityBookmark));
                if (bookmarkGroup == null)
                {
                    return;
                }

                var entities = new List<IIdentifiable>(bookmarkGroup.Items.Cast<EntityBookmark>().Select(i => i.Entity));
                    
                if (entities.Count == 0)
                {
                    return;
                }
                // Bookmarks should be of three types - Model, Node or TaggedNode
                var modelEntities = new Dictionary<Type, List<IIdentifiable>>();
                var taggedNodes = new Dictionary<string, List<IIdentifiable>>();
                foreach (var entity in entities)
                {
                    var entityType = entity.GetType();
                    // Grouping uses the concrete runtime type, so two subclasses of the same model
                    // base end up in separate groups.
                    if (typeof(Model).IsAssignableFrom(entityType))
                    {
                        if (modelEntities.ContainsKey(entityType))
                        {
                            modelEntities[entityType].Add(entity);
                        }
                        else
                        {
                            modelEntities.Add(entityType, new List<IIdentifiable> { entity });
                        }

                        continue;
                    }

                    var node = entity as Data.Files.Node;
                    if (node != null)
                    {
                        // Only the first tag counts; a node with several tags lands in one group
                        // only.
                        var tag = node.Tags == null ? null : node.Tags.FirstOrDefault();
                        if (tag != null)
                        {
                            // TaggedNode type
                            if (taggedNodes.ContainsKey(tag))
                            {
                                taggedNodes[tag].Add(entity);
                            }
                            else
                            {
                                taggedNodes.Add(tag, new List<IIdentifiable> { entity });
                            }
                        }
                    }
                }

                foreach (var modelEntity in modelEntities)
                {
                    // SetGroup<T> is closed over the runtime type by reflection.
                    // Activator.CreateInstance then needs a constructor on that type that accepts
                    // this List of IIdentifiable, or it throws.
                    var modelGroupType = typeof(SetGroup<>).MakeGenericType(modelEntity.Key);
                    var modelGroupInstance = (ISetGroup) Activator.CreateInstance(modelGroupType, modelEntity.Value);
                    modelGroupInstance.Active = true;
                    Set.AddSetGroup(modelGroupInstance);
                }

                foreach (var taggedNode in taggedNodes)
                {
                    // Each node is wrapped as an ExportedNode, the row type the tagged-node sheets
                    // work with.
                    var taggedNodesGroup = new TaggedNodeGroup(taggedNode.Value.Where(n => n != null).
                        Select(i => new ExportedNode((Data.Files.Node) i)));
                    taggedNodesGroup.Active = true;
                    Set.AddSetGroup(taggedNodesGroup);
                }
            }
        }

        /// <summary>
        /// Builds and saves the workbook in a fixed order: content, then tables, then back-links,
        /// then encryption. Tables need every row in place, and back-links need the last worksheet
        /// to exist. A cancel between steps returns without saving and leaves _doc partly built.
        /// </summary>
        private void GenerateExcelSheet(string path, string password)
        {
            try
            {
                // The bookmark map is static, so entries from a previous generation are dropped
                // before rows of this one are recorded.
                BookmarkedRowsPlaces.Clear();
                _doc = new Workbook();
                // A new Workbook starts with a default sheet; removing it lets the model sheets be
                // the only worksheets, which AddHyperLinksToBookmarkedRows relies on when it
                // treats the last worksheet as the bookmark target.
                _doc.Worksheets.Clear();
                WriteContent();

                if (Canceled)
                {
                    return;
                }
                AddTables();
                if (Canceled)
                {
                    return;
                }

                AddHyperLinksToBookmarkedRows();
                if (Canceled)
                {
                    return;
                }

                // https://docs.aspose.com/cells/net/how-to-set-and-remove-password-protection/
                if (!string.IsNullOrEmpty(password))
                {
                    // only for production (no trial) - https://docs.aspose.com/cells/net/encrypting-and-opening-an-encrypted-workbook
                    _doc.SetEncryptionOptions(EncryptionType.Compatible, 128);
                    // The encryption options are set before the password, with a 128-bit key, so
                    // the saved file needs the password to open.
                    _doc.Settings.Password = password;
                }

                // Anything that is neither Excel nor ExcelXls is saved as ODS.
                SaveFormat saveFormat = FileFormat == OutputFileFormat.Excel ? SaveFormat.Xlsx
                                     : FileFormat == OutputFileFormat.ExcelXls ? SaveFormat.Excel97To2003
                                     : SaveFormat.Ods;
                // OoxmlSaveOptions are used when this flag is set for an xlsx; xls and ods, not
                // Office Open XML formats, are saved in their own format.
                if (OpenOfficeComplaint && saveFormat == SaveFormat.Xlsx)
                {
                    OoxmlSaveOptions options = new OoxmlSaveOptions(saveFormat) { ExportCellName = true };
                    _doc.Save(path, options);
                }
                else
                { 
                    _doc.Save(path, saveFormat);
                }
                ServiceLog.Info("*** Report was successfully generated.");
            }
            catch (System.IO.IOException ioEx)
            {
                // A full disk is passed on to the caller. Other IO errors and all other exceptions
                // drop _doc and leave the report failed.
                if (ioEx.IsNotEnoughSpace())
                {
                    throw;
                }
                _doc = null;
                IsFailed = true;
                ErrorMessage = ioEx.Message;
            }
            catch (Exception ex)
            {
                ServiceLog.Error("*** Report generation failed: {0}", ex);
                _doc = null;
                IsFailed = true;
                ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Writes one worksheet per sheet object in the order CreateModelSheets sorted them; checks
        /// for cancel before each sheet.
        /// </summary>
        private void WriteContent()
        {
            foreach (var modelSheet in _modelSheets)
            {
                if (Canceled)
                {
                    return;
                }
                WriteModelContent(modelSheet);
            }
        }

        /// <summary>
        /// Adds back-links for bookmarked rows. It collects the hyperlinks of the last worksheet
        /// and scans column 0 of every sheet. When a last-sheet hyperlink points at that counter
        /// cell, for example "'Calls'!A3", the cell on the last sheet that holds the link gets
        /// linked to from the counter cell. The counter cell's text is shown with "  *" appended.
        /// </summary>
        private void AddHyperLinksToBookmarkedRows()
        {
            // Captured once, before any links are added below, so links this method adds to the
            // last worksheet itself are not matched again.
            var cells = _doc.Worksheets[_doc.Worksheets.Count - 1].Hyperlinks.Cast<Hyperlink>().ToList();
            foreach (Worksheet sheet in _doc.Worksheets)
            {
                foreach (var cell in sheet.Cells.Cast<Cell>().Where(c => c.Column == 0))
                {
                    var sheetName = string.Format("'{0}'!{1}", sheet.Name, cell.Name);
                    // Matching is by exact string, so the address must use the same quoted
                    // "'sheet'!cell" form that WriteModelRows stores in BookmarkInfo.
                    var value = cells.Where(l => sheetName == l.Address).FirstOrDefault();
                    if (value != null)
                    {
                        var row = value.Area.StartRow;
                        var col = value.Area.StartColumn;
                        // Looks up the cell on the last worksheet where the matched hyperlink
                        // starts; if no cell object exists there, no back-link is added.
                        var targetCell = _doc.Worksheets[_doc.Worksheets.Count - 1].Cells.Cast<Cell>().Where
                            (c => c.Row == row && c.Column == col).FirstOrDefault();
                        if (targetCell != null)
                        {
                            var link = string.Format("'{0}'!{1}", _doc.Worksheets[_doc.Worksheets.Count - 1].Name, targetCell.Name);
                            var index = sheet.Hyperlinks.Add(cell.Row, cell.Column, 1, 1, link);
                            sheet.Hyperlinks[index].TextToDisplay = ToString(cell.Value) + "  *";
                            sheet.Hyperlinks[index].ScreenTip = ResourceService.GetString("EntityBookmarkOpenBookmarkInfo");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds and fills one worksheet. It writes rows first, then column headers and widths, then
        /// the title. Columns are auto-fitted before the title exists, so the large title text does
        /// not widen column 1. Any exception is logged and swallowed, so the sheet stays in the
        /// workbook as far as it got and later sheets still run.
        /// </summary>
        private void WriteModelContent(IModelSheet modelSheet)
        {
            try
            {
                var newSheet = _doc.Worksheets.Insert(_doc.Worksheets.Count, SheetType.Worksheet);
                // Sheet names are limited to 31 characters, so the title is cut to that length
                // before the uniqueness check.
                var soleTitle = modelSheet.Title.Substring(0, Math.Min(modelSheet.Title.Length, 31));
              
                var i = 2;
                // make sure that sheet name is unique
                // from limitations:  
                //          sheet name that is more than the maximum length of 31 character will throw an exception.
                //          Sheet names that contains the characters [ ] : * ? / \ will be replaced with '_'
                while (SheetNameExists(soleTitle))
                {
                    // Clashing names get "~2", "~3" and so on after the first 27 characters of the
                    // title; 27 + 1 + 3 digits still fits 31, for example "Contacts" becoming
                    // "Contacts~2".
                    soleTitle = string.Format("{0}~{1}", modelSheet.Title.Substring(0, Math.Min(modelSheet.Title.Length, 27)), i++);
                }
                // Control characters become spaces only after the uniqueness loop, so the check
                // above compares the uncleaned title.
                newSheet.Name = CleanStringFromControlCharacters(soleTitle);

                var modelTableAttribute =
                    (ModelTableAttribute)Attribute.GetCustomAttribute(modelSheet.GetType(), typeof(ModelTableAttribute));

                ServiceLog.Info("Adding sheet: {0}",
                    modelTableAttribute != null ? modelTableAttribute.TagName ?? modelTableAttribute.ModelType.Name : modelSheet.Title);

                List<IModelRow> inputRows = new List<IModelRow>();
                // Rows are materialised once so the extra cell can be appended below and the same
                // list handed to WriteModelRows.
                inputRows.AddRange(modelSheet.GetRows(Set));

                // With garbage data present, each row whose first item is a Model gets one more
                // string cell with its localized decoding confidence. WriteModelColumns adds the
                // matching header. The foreach casts each row to ModelRow, so a row of another
                // type throws into the catch below.
                if (modelSheet.Report.Set.Project.ContainsGarbage)
                {
                    foreach (ModelRow modelRow in inputRows)
                    {
                        if (modelRow.Items != null && modelRow.Items.Length > 0)
                        {
                            var item = modelRow.Items[0] as Model;
                            if (item != null)
                            {
                                modelRow.Cells.Add(new StringCellValue(Reports.Utils.EnumHelper.ToLocalizedString(item.DecodingConfidence)));
                            }
                        }
                    }
                }

                WriteModelRows(newSheet, modelSheet, inputRows);
                if (Canceled)
                {
                    return;
                }
                // Runs after the rows, so AutoFitColumn measures real data widths and the column
                // styles apply to cells already filled.
                WriteModelColumns(newSheet, modelSheet);

                var isSummarySheet = modelSheet is SummarySheet;

                // The academic warning line is shown only for the summary sheet or for a single
                // report, and only in academic builds; otherwise the title goes in row 0.
                WriteModelTitle(newSheet, modelSheet.Title, modelSheet.ItemsCount, (isSummarySheet || IsSingleReport) && IsAcademicVersion);

                // Fits row heights for the whole sheet, merged cells included, after all content
                // is in place.
                var opts = new AutoFitterOptions { IgnoreHidden = true, AutoFitMergedCells = true, OnlyAuto = false };
                newSheet.AutoFitRows(opts);
            }
            catch (Exception ex)
            {
                ServiceLog.Error("WriteModelContent() for {1} failed: {0}", ex, modelSheet.Title);
            }
        }

        /// <summary>
        /// Replaces each control character with a space; null or empty input is returned unchanged.
        /// </summary>
        private string CleanStringFromControlCharacters(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                StringBuilder sb = new StringBuilder(s.Length);
                foreach (char ch in s)
                {
                    sb.Append(char.IsControl(ch) ? ' ' : ch);
                }
                s = sb.ToString();
            }
            return s;
        }
        /// <summary>
        /// Exact, case-sensitive comparison against every current sheet, including the one just
        /// inserted under its default name.
        /// </summary>
        public bool SheetNameExists(string sheetName)
        {
            for (int i = 0; i < _doc.Worksheets.Count; i++)
            {
                if (_doc.Worksheets[i].Name == sheetName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes one row per model row, starting at _startContentRowIndex. Column 0 holds a
        /// 1-based counter and the row's cells follow from column 1. The lambda advances the
        /// captured rowIndex and itemsCounter after each row, so consecutive calls fill consecutive
        /// rows.
        /// </summary>
        private void WriteModelRows(Worksheet sheet, IModelSheet inputModel, IEnumerable<IModelRow> rows)
        {
            using (var task = CreateTask(inputModel.Title, rows))
            {
                var rowIndex = _startContentRowIndex;
                int itemsCounter = 1;

                task.Run(row =>
                {
                    if (Canceled)
                    {
                        return;
                    }
                    // The counter cell is also the bookmark anchor: its name builds the link
                    // recorded for the row's bookmarks.
                    var rangeCell = sheet.Cells[rowIndex, 0];

                    // counter
                    WriteCell(new NumericCellValue(itemsCounter++), rangeCell);

                    // Bookmarks section , saving hash {key = bookmark id , value = cell name}
                    if (row.HasBookmarks())
                    {
                        // The tab name comes from the sheet's ModelTableAttribute: the tag name
                        // for exported nodes, else the plural name of the model type. Without the
                        // attribute, the text of the sixth cell is used when the row has more than
                        // five cells. With neither, nothing is recorded.
                        var modelTableAttribute =
                            (ModelTableAttribute)Attribute.GetCustomAttribute(inputModel.GetType(), typeof(ModelTableAttribute));
                        // string that represents the proper link in Excel
                        var cellLink = string.Format("'{0}'!{1}", sheet.Name, rangeCell.Name);
                        if (modelTableAttribute != null)
                        {
                            var tabName = modelTableAttribute.ModelType == typeof (ExportedNode) ?
                                modelTableAttribute.TagName :
                                ViewModels.ViewModelService.GetPluralName(modelTableAttribute.ModelType);

                            foreach  (var id in row.BookmarkIds)
                            {
                                // The first row that carries an id wins; later rows with the same
                                // bookmark id leave the entry unchanged.
                                if (!BookmarkedRowsPlaces.ContainsKey(id))
                                {
                                    BookmarkedRowsPlaces.Add(id, new BookmarkInfo(cellLink, tabName));
                                }
                            }
                        }
                        else if (row.Cells.Count > 5)
                        {
                            var tabName = row.Cells[5].Value.ToString();
                            foreach (var id in row.BookmarkIds)
                            {
                                if (!BookmarkedRowsPlaces.ContainsKey(id))
                                {
                                    BookmarkedRowsPlaces.Add(id, new BookmarkInfo(cellLink, tabName));
                                }
                            }
                        }
                    }

                    // writing info cells
                    int cellIndex = 1;
                    // Cells are written left to right from column 1 in the order the row lists
                    // them, which must match the header order from GetColumns.
                    foreach (ICellValue cell in row.Cells)
                    {
                        var excelCell = sheet.Cells[rowIndex, cellIndex];
                        WriteCell(cell, excelCell);

                        switch (cell.CellType)
                        {
                            case CellType.String:
                                {
                                    var stringCell = cell as StringCellValue;
                                    if (stringCell != null && stringCell.TextStyles != null)
                                    {
                                        foreach (var style in stringCell.TextStyles)
                                        {
                                            // Each text style range is applied as font colour,
                                            // underline, bold, italic and font name on the
                                            // characters from StartPosition for Length characters
                                            // of the text written just above.
                                            excelCell.Characters(style.StartPosition, style.Length).Font.Color = style.Style.Font.Color;
                                            excelCell.Characters(style.StartPosition, style.Length).Font.Underline = style.Style.Font.Underline;
                                            excelCell.Characters(style.StartPosition, style.Length).Font.IsBold = style.Style.Font.IsBold;
                                            excelCell.Characters(style.StartPosition, style.Length).Font.IsItalic = style.Style.Font.IsItalic;
                                            excelCell.Characters(style.StartPosition, style.Length).Font.Name = style.Style.Font.Name;
                                        }
                                    }
                                }
                                break;
                            case CellType.HyperLink:
                                {
                                    // Makes the link relative to the report folder. With
                                    // ReportPath "R", an extracted path "R\files\a.jpg" becomes
                                    // "files\a.jpg". Every occurrence of ReportPath is removed,
                                    // and leading backslashes are then trimmed.
                                    var path = ((HyperlinkCellValue)cell).ExtractedPath.Replace(ReportPath, "").TrimStart(new[] { '\\' });
                                    // Add hyperlink. If the link is not valid the link itself will be copied to excel
                                    var index = sheet.Hyperlinks.Add(rowIndex, cellIndex, 1, 1, path);

                                    // replace the link to real text, or proper caption and tip
                                    sheet.Hyperlinks[index].TextToDisplay = ToString(cell.Value);
                                    var screenTip = ((HyperlinkCellValue)cell).ScreenTip;
                                    if (!string.IsNullOrEmpty(screenTip))
                                    {
                                        sheet.Hyperlinks[index].ScreenTip = screenTip;
                                    }
                                }
                                break;
                        }
                        cellIndex++;
                    }
                    rowIndex++;
                });
            }
        }

        /// <summary>
        /// Writes one value into a cell according to its type. Numbers, real dates and hyperlinks
        /// go in as their raw value, strings are cleaned and wrapped, and UTC dates are written as
        /// text. Any other type throws into the caller's catch. Values longer than 32767
        /// characters, the cell text limit, are cut to that length as a string.
        /// </summary>
        private void WriteCell(ICellValue src, Cell dst)
        {
            // Set before Value is read, so the value reflects whether translations are included in
            // this report set.
            src.IncludeTranslation = Set.IncludeTranslations;
            object cellValue;
            switch (src.CellType)
            {
                case CellType.RealDateTime:
                case CellType.Number:
                case CellType.HyperLink:
                    {
                        cellValue = src.Value;
                    }
                    break;
                case CellType.String:
                    {
                        // Wrap text in cell
                        var style = dst.GetStyle();
                        style.IsTextWrapped = true;
                        dst.SetStyle(style);
                        // Cleaned of control characters first, then passed through
                        // ValidateTextValue, so a value starting with a newline gets a leading
                        // space.
                        cellValue = ValidateTextValue(ToString(src.Value));
                    }
                    break;
                case CellType.UtcDateTime:
                    {
                        // UTC date times are written as their string form, so they stay text
                        // rather than date cells and do not take the column's date format.
                        cellValue = ToString(src.Value);
                        break;
                    }
                default:
                    throw new NotImplementedException();
            }

            if (cellValue.ToString().Length > 32767) //32,767
            {
                dst.PutValue(cellValue.ToString().Substring(0, 32767));
            }
            else
            {
                dst.PutValue(cellValue);
            }
        }

        /// <summary>
        /// Prefixes a space when the text starts with "\n", for example "\nabc" becomes " \nabc"; a
        /// leading "\r" or other text is left alone.
        /// </summary>
        private string ValidateTextValue(string text)
        {
            if (text.IndexOf("\n") == 0)
            {
                text = " " + text;
            }
            return text;
        }

        /// <summary>
        /// Wraps each sheet's header and data rows in one styled table from column 0. The last row
        /// holding any cell gives the bottom edge; with no cells it defaults to the header row,
        /// which skips the sheet. Example: header row 1 and data in rows 2 to 11 give a table over
        /// rows 1 to 11.
        /// </summary>
        private void AddTables()
        {
            foreach (Worksheet sheet in _doc.Worksheets)
            {
                int minRowIndex = _startContentRowIndex - 1;
                // The last row holding a cell is the last data row; AddTables only handles sheets
                // with a header row and at least one column besides the counter.
                int maxRowIndex = sheet.Cells.Cast<Cell>().Select(c => c.Row).DefaultIfEmpty(minRowIndex).Max();
                // The right edge is taken from the column collection, which holds the columns
                // WriteModelColumns styled, not from the cells themselves.
                int maxColIndex = sheet.Cells.Columns.Count - 1;

                if ((maxRowIndex > minRowIndex) && (maxColIndex > 0))
                {
                    sheet.ListObjects.Add(minRowIndex, 0, maxRowIndex, maxColIndex, true);
                    // Each sheet gets at most one table here, so index 0 is the table just added.
                    var t = sheet.ListObjects[0];
                    t.TableStyleType = TableStyleType.TableStyleMedium9;
                    t.ShowTableStyleColumnStripes = false;
                    t.ShowTableStyleRowStripes = false;
                }
            }
        }

        /// <summary>
        /// Writes the header row one row above the data. The counter column "#" comes first, then
        /// one header per column from column 1, in the same order WriteModelRows wrote the cells.
        /// Each column is sized and given a style by its type.
        /// </summary>
        private void WriteModelColumns(Worksheet sheet, IModelSheet inputModel)
        {
            Cells cells = sheet.Cells;

            WriteCounterColumn(sheet);
            int minRowIndex = _startContentRowIndex - 1;
            int minColIndex = 1;

            var usedColumns = new List<IModelColumn>(inputModel.GetColumns());
            // Mirrors the extra confidence cell from WriteModelContent, but only when the sheet's
            // attribute names a Model type; the header then lines up with that last cell.
            if (inputModel.Report.Set.Project.ContainsGarbage)
            {
                var modelTableAttribute =
                    (ModelTableAttribute)Attribute.GetCustomAttribute(inputModel.GetType(), typeof(ModelTableAttribute));
                if (modelTableAttribute != null && typeof(Model).IsAssignableFrom(modelTableAttribute.ModelType))
                {
                    usedColumns.Add(new StringColumn(ResourceService.GetString("DecodingConfidence_D")));
                }
            }

            foreach (IModelColumn colSrc in usedColumns)
            {
                Cell cellTitle = cells[minRowIndex, minColIndex];
                cellTitle.PutValue(colSrc.Title);
                // Auto-sized widths are measured from the content, then clamped to 70 to 300
                // pixels. For example a measured 450 becomes 300, and 40 becomes 70; fixed-width
                // columns take ColumnWidth as is.
                if (colSrc.AutoSize)
                {
                    sheet.AutoFitColumn(minColIndex);
                    var width = cells.GetColumnWidthPixel(minColIndex);
                    if (width > MAX_COL_WIDTH)
                    {
                        cells.SetColumnWidthPixel(minColIndex, MAX_COL_WIDTH);
                    }

                    if (width < MIN_COL_WIDTH)
                    {
                        cells.SetColumnWidthPixel(minColIndex, MIN_COL_WIDTH);
                    }
                }
                else
                {
                    cells.SetColumnWidthPixel(minColIndex, colSrc.ColumnWidth);
                }

                // Applied after the data is written, with every style flag set, so the column
                // style overrides formatting on the cells already in the column.
                SetColStyle(cells.Columns[minColIndex], colSrc.ColumnType);

                minColIndex++;
            }
        }

        /// <summary>
        /// Puts "#" in the header cell of column 0 and gives that column the numeric style used by
        /// the row counters.
        /// </summary>
        private void WriteCounterColumn(Worksheet sheet)
        {
            Cells cells = sheet.Cells;

            Cell cell0 = cells[_startContentRowIndex - 1, 0];
            cell0.PutValue("#");
            SetColStyle(cells.Columns[0], ColumnType.Numbers);
        }

        /// <summary>
        /// Builds one column style: context text direction, top and justified alignment, wrapping,
        /// and a number format chosen by column type. Any other column type throws
        /// NotImplementedException. StyleFlag.All makes ApplyStyle push every one of these
        /// properties to the column.
        /// </summary>
        private static void SetColStyle(Column column, ColumnType colType)
        {
            Style newStyle = column.Style;
            StyleFlag stFlag = new StyleFlag();
            stFlag.All = true;

            newStyle.TextDirection = TextDirectionType.Context;
            newStyle.VerticalAlignment = TextAlignmentType.Top;
            newStyle.HorizontalAlignment = TextAlignmentType.Justify;
            newStyle.IsTextWrapped = true;

            switch (colType)
            {
                case ColumnType.String:
                case ColumnType.BigString:
                    newStyle.Number = TEXT_FORMAT_NUMBER;
                    break;
                case ColumnType.Numbers:
                    newStyle.Number = NUMERIC_FORMAT_NUMBER;
                    break;
                case ColumnType.DateTime:
                    newStyle.Number = DATE_FORMAT_NUMBER;
                    break;
                default:
                    throw new NotImplementedException();
            }
            column.ApplyStyle(newStyle, stFlag);
        }

        /// <summary>
        /// Writes the sheet title in column 1 of row 0, or of row 1 when the warning is shown. The
        /// optional academic warning goes in row 0, merged across columns 0 to 9. The title row is
        /// then fixed at 50 pixels high.
        /// </summary>
        private void WriteModelTitle(Worksheet excelSheet, string title, int itemsCount, bool showAcademicVersionWarning = false)
        {
            int firstContentRow = showAcademicVersionWarning ? 1 : 0;

            Cells cells = excelSheet.Cells;
            if (showAcademicVersionWarning)
            {
                Cell warnCell = cells[0, 0];
                warnCell.Value = ResourceService.GetString("EducationalLicenseForTrainingOnly");
                var warnStyle = warnCell.GetStyle();
                warnStyle.Font.Size = 10;
                warnStyle.Font.IsBold = true;
                warnStyle.IsTextWrapped = false;
                warnStyle.HorizontalAlignment = TextAlignmentType.Left;
                warnCell.SetStyle(warnStyle);
                excelSheet.Cells.Merge(0, 0, 1, 10);
            }

            Cell cellTitle = cells[firstContentRow, 1];
            // A count of zero shows the bare title; otherwise the count is appended, for example
            // "Calls (12)".
            cellTitle.Value = itemsCount == 0 ? title : string.Format("{0} ({1})", title, itemsCount);
            Style style = cellTitle.GetStyle();
            // The title font is 8 points larger than the cell's default, and wrapping is off, so a
            // long title runs over the empty cells to its right.
            style.Font.Size += 8;
            style.IsTextWrapped = false;
            style.HorizontalAlignment = TextAlignmentType.General;
            cellTitle.SetStyle(style);
            cells.SetRowHeightPixel(firstContentRow, 50);
        }

        /// <summary>
        /// Finds every concrete IModelSheet type in this assembly plus the open ModelSheet&lt;&gt;
        /// and turns each into zero or more sheet objects. Some types are expanded per group,
        /// account or file type; others are created once and kept only if HasContent reports data
        /// in the set. The result is sorted by SheetNumber then Title, and that order decides which
        /// worksheet ends up last.
        /// </summary>
        private void CreateModelSheets()
        {
            var typesToCreate = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => t.GetInterface("IModelSheet") != null && !t.IsAbstract)
                .Concat(Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => t == typeof(ModelSheet<>)));
            var sheets = new List<IModelSheet>();
            foreach (var modelSheetType in typesToCreate)
            {
                // One emails sheet per account found in the active analytics email group; the type
                // itself is never created directly.
                if (modelSheetType == typeof(AnalyticsEmailsSheet))
                {
                    var analyticsActivityEmailsGroup = Set.ActiveGroups.FirstOrDefault(
                        g => g.Type == typeof (AnalyticsActivityEmail)) as SetGroup<AnalyticsActivityEmail>;
                    if (analyticsActivityEmailsGroup != null)
                    {
                        sheets.AddRange(analyticsActivityEmailsGroup.GroupBy(a => a.Account).
                            Select(account => new AnalyticsEmailsSheet(account.Key)));
                    }
                    continue;
                }

                object[] @params = null;
                // For a generic type, its own ModelTableAttribute supplies the model type used to
                // close ModelSheet<>; without that attribute nothing is created.
                if (modelSheetType.IsGenericType)
                {
                    // generic model sheet:
                    var modelSheetGenericType = typeof(ModelSheet<>);
                    @params = new object[] { IsSingleReport };
                    var modelTableAttribute = modelSheetType.GetCustomAttributes(typeof(ModelTableAttribute), false).FirstOrDefault() as ModelTableAttribute;
                    if (modelTableAttribute != null)
                    {
                        var typeArgs = new[] { modelTableAttribute.ModelType };
                        var closedModelSheetType = modelSheetGenericType.MakeGenericType(typeArgs);

                        var modelSheet = (IModelSheet)Activator.CreateInstance(closedModelSheetType, @params);
                        if (modelSheet.HasContent(Set))
                        {
                            sheets.Add(modelSheet);
                        }
                    }
                }
                else if (modelSheetType == typeof (ExportedNodeSheet))
                {
                    // One sheet per active tagged node group, added without a content check.
                    sheets.AddRange(Set.ActiveTaggedNodeGroups.Select
                        (g => new ExportedNodeSheet(g.Tag, g.Name, g.IsCarved) {OriginalOrder = IsSingleReport}));
                }
                else if (modelSheetType == typeof(ManualEvidenceNodeSheet))
                {
                    // One sheet per active manual evidence group and file type pair; a group
                    // holding two file types yields two sheets.
                    foreach (var group in Set.ActiveManualEvidenceGroups)
                    {
                        foreach (var evidenceGroup in group.GroupBy(x => x.ManualEvidence.FileType))
                        {
                            sheets.Add(new ManualEvidenceNodeSheet(Set.Project, group.EvidenceType, group.ModelType, evidenceGroup.Key));
                        }
                    }
                }
                else
                {
                    // specific model sheet:
                    if (modelSheetType == typeof(SummarySheet))
                    {
                        @params = new object[] {AdditionalFields, IsSingleReport};
                    }
                    else if (modelSheetType == typeof(ContactIdentificationDataSheet))
                    {
                        @params = new object[] { IsSingleReport, ContactIdentificationData };
                    }
                    else if (modelSheetType == typeof(ImageHashesModelSheet))
                    {
                        @params = new object[] {IsSingleReport };
                    }
                    // Types not listed above get null parameters, so Activator uses their
                    // parameterless constructor and throws if they lack one.
                    var modelSheet = (IModelSheet) Activator.CreateInstance(modelSheetType, @params);
                    if (modelSheet.HasContent(Set))
                    {
                        sheets.Add(modelSheet);
                    }
                }
            }

            // Every sheet gets this report as its owner and the single-report order flag,
            // including those created with other constructor arguments.
            foreach (var sheet in sheets)
            {
                sheet.Report = this;
                sheet.OriginalOrder = IsSingleReport;
            }

            // Sorted by SheetNumber, with Title breaking ties; WriteContent writes sheets in this
            // order.
            _modelSheets = new List<IModelSheet>(sheets.OrderBy(i => i.SheetNumber).ThenBy(i => i.Title));
        }

        /// <summary>
        /// Clears the base state, then drops the sheet list and the workbook; the static ReportPath
        /// and bookmark map are left as they are.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            _modelSheets = null;
            if (_doc != null && _doc.Worksheets != null)
            {
                _doc.Worksheets.Clear();
            }
            _doc = null;
        }
    }
}
