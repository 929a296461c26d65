/*
 * Writes report elements into an Aspose.Words document by looking up a registered writer for each
 * element's runtime type and passing it this object, which holds the shared DocumentBuilder
 * cursor, the target Document and the Report whose Canceled flag stops output. Writers must be
 * registered, and DocumentBuilder, Document and Report set, before anything is written. Tables,
 * stacks and grids all go through WriteTableBasedElement. It first builds an empty table with
 * borders, then converts percentage widths to points and moves the cursor into each cell to write
 * its content. The other members are helpers that writers call: width math, cell merging and
 * building, right-to-left detection, HTML import and bookmarks.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;

using Reports.NewDocumentReport.Elements.Grids;
using RowElements = Reports.NewDocumentReport.Elements.Grids.Row;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Writers.DOC
{
	public class Repo
	{
		/// <summary>
		/// Matches one or more characters from the Arabic or Hebrew Unicode blocks; IsRTL uses it.
		/// </summary>
		private readonly Regex _rtlRegex = new Regex(RegexMatchArabicHebrew, RegexOptions.Singleline);

		private const string RegexMatchArabicHebrew = @"[\u0600-\u06FF\u0590-\u05FF]+";
		/// <summary>
		/// Chosen once per instance: "Arial Unicode MS" when its font file exists in the system
		/// fonts folder, otherwise "Arial".
		/// </summary>
		private readonly string _installedFont = File.Exists(FontArialUnicodePath) ? "Arial Unicode MS" : "Arial";

		public DocumentBuilder DocumentBuilder
		{
			// Every read resets the builder's font name to the installed font, so a name set
			// earlier through this property is replaced on the next access.
			get
			{
				_documentBuilder.Font.Name = _installedFont;
				return _documentBuilder;
			}
			set { _documentBuilder = value; }
		}

		private DocumentBuilder _documentBuilder;
		private Dictionary<Type, IElementWriter> _writers = new Dictionary<Type, IElementWriter>();

		public Document Document { get; set; }
		public string BookmarkToAdd { get; set; }

		public string InstalledFont
		{
			get { return _installedFont; }
		}

		/// <summary>
		/// The first writer registered for a type wins; later writers for the same type are ignored
		/// without error.
		/// </summary>
		public void Register(IElementWriter writer)
		{
			if (!_writers.ContainsKey(writer.TargetType))
				_writers.Add(writer.TargetType, writer);
		}

		/// <summary>
		/// Lookup is by exact type, so a writer registered for a base type or interface is not
		/// found for a derived element.
		/// </summary>
		public IElementWriter Get(Type type)
		{
			IElementWriter writer;

			if (_writers.TryGetValue(type, out writer))
				return writer;

			throw new ArgumentException(string.Format("There is no writer for the type \"{0}\"", type.Name));
		}

		public bool BookmarkIsReady
		{
			get
			{
				// True only when a bookmark name is pending and no bookmark of that exact name is
				// in the document yet.
				return !String.IsNullOrEmpty(BookmarkToAdd) && (DocumentBuilder.Document.Range.Bookmarks.Count == 0 || !DocumentBuilder.Document.Range.Bookmarks.Cast<Bookmark>().Any(bookmark => bookmark.Name == BookmarkToAdd));
			}
		}

		public void Write(IElement element)
		{
			if (element == null)
				return;

			// Dispatches on the runtime type, so an element with no registered writer throws
			// ArgumentException from Get.
			Get(element.GetType()).Write(element, this);
		}

		public void Write(IEnumerable<IElement> elements)
		{
			foreach (var element in elements)
			{
				// Cancellation is checked before each element; elements already written stay in
				// the document.
				if (Report.Canceled) break;
				Write(element);
			}
		}

		public void ClearFormatting()
		{
			DocumentBuilder.Font.ClearFormatting();
			// Font size 8 is the base size that the table writer starts from.
			DocumentBuilder.Font.Size = 8;
			DocumentBuilder.CellFormat.ClearFormatting();
			SetFontFamily(InstalledFont);
		}

        public void SetFontFamily(string fontName)
        {
            if (DocumentBuilder == null)
                return;
            try
            {
                DocumentBuilder.Font.Name = fontName;
            }
            catch (Exception)
            {
                // If the requested name is rejected, the font falls back to plain Arial.
                DocumentBuilder.Font.Name = "Arial";
            }
        }

		public ReportBase.Report Report { get; set; }

		public double GetPageWidth()
		{
			return DocumentBuilder.PageSetup.PageWidth;
		}

		/// <summary>
		/// Returns percentages. If any width is above 1, widths are read on a 900-unit scale (page
		/// width cancels out, so 450 becomes 50). Otherwise they are fractions, so 0.25 becomes 25.
		/// </summary>
		public IEnumerable<double> AdjustWidthPercents(IEnumerable<double> colWidths)
		{
			var cols = new List<double>(colWidths);
			double pageWidth = GetPageWidth();
			double coefficient = pageWidth / 900;

			var workCols = new List<double>();
			workCols.AddRange(cols.Any(h => h > 1) ? cols.Select(h => h > 0 ? h * coefficient * 100 / pageWidth : 0) : cols.Select(h => h > 0 ? h * 100 : 0));

			// Zero or negative widths share what is left of 100. For [300, 0, 0]: 33.3, then
			// halfWidth (100 - 33.3) / 2 = 33.3 for the middle column. The last column takes 100
			// minus the running sum, so it absorbs rounding.
			var noWidthsCount = cols.Count(w => w <= 0);
			if (noWidthsCount > 0)
			{
				var halfWidth = (100 - workCols.Sum()) / noWidthsCount;
				for (int i = 0; i < workCols.Count; i++)
					if (workCols[i] <= 0)
						workCols[i] = i == workCols.Count - 1 ? 100 - workCols.Sum() : halfWidth;
			}

			return workCols;
		}

		/// <summary>
		/// Moves c2's content into c1 before marking the pair as merged, so the visible first cell
		/// shows both contents.
		/// </summary>
		public void HorizontallyMergeCells(Cell c1, Cell c2)
		{
			c1.CellFormat.HorizontalMerge = CellMerge.First;

			// ToList takes a snapshot, because AppendChild moves each node out of c2's collection
			// during the loop.
			foreach (var node in c2.ChildNodes.Cast<Node>().ToList())
			{
				c1.AppendChild(node);
			}
			c2.CellFormat.HorizontalMerge = CellMerge.Previous;
		}

		/// <summary>
		/// Same as the horizontal merge but along a column: c2's content moves into c1, and c2
		/// continues c1's vertical merge.
		/// </summary>
		public void VerticallyMergeCells(Cell c1, Cell c2)
		{
			c1.CellFormat.VerticalMerge = CellMerge.First;

			foreach (var node in c2.ChildNodes.Cast<Node>().ToList())
			{
				c1.AppendChild(node);
			}
			c2.CellFormat.VerticalMerge = CellMerge.Previous;
		}

		public Cell BuildCell(ReportDocElement node)
		{
			var cell = new Cell(Document);

			if (node != null && node.Elements != null)
			{
				foreach (var element in node.Elements)
				{
                    cell.AppendChild(element);
                    // A tiny paragraph follows each nested table so that the cell ends with a
                    // paragraph, not a table.
                    if (element is Aspose.Words.Tables.Table)
                    {
                        cell.Paragraphs.Add(GetNullParagraph());
                    }
				}
			}
            else
            {
                // A null node or element list still yields a cell with one paragraph holding an
                // empty run.
                Run run = new Run(Document);
                run.Text = "";
                Paragraph paragraph = new Paragraph(Document);
                paragraph.AppendChild(run);

                cell.AppendChild(paragraph);
            }

			cell.CellFormat.BottomPadding = 2;
			cell.CellFormat.LeftPadding = 2;
			cell.CellFormat.TopPadding = 2;
			cell.CellFormat.RightPadding = 2;
			return cell;
		}

		public bool IsRTL(string text)
		{
		    if (String.IsNullOrWhiteSpace(text))
		        return false;
			// Any single match counts, so mixed left-to-right text with one Hebrew or Arabic word
			// is reported as right-to-left.
			var findings = _rtlRegex.Matches(text);
		    return findings.Count > 0;
		}

		/// <summary>
		/// The HTML is parsed in a scratch document, then each section is imported into Document
		/// with its source formatting. The Select is lazy, so the import happens, and repeats, each
		/// time the result is enumerated.
		/// </summary>
		public IEnumerable<Section> ConvertHtmlToNode(string html)
		{
			var docHtml = new Document();
			var docBuilder = new DocumentBuilder(docHtml);
			docBuilder.InsertHtml(html);
			var section = new Section(Document);
			return
				docHtml.Sections.Cast<Section>().Select(
					sect => (Section) Document.ImportNode(sect, true, ImportFormatMode.KeepSourceFormatting));
		}
		
		public Paragraph GetNullParagraph()
		{
			var result = new Paragraph(Document);
			// The paragraph-mark font is set to 1 point so the empty paragraph takes almost no
			// height.
			result.ParagraphBreakFont.Size = 1;
			return result;
		}

		/// <summary>
		/// Expands %systemroot% to locate the Arial Unicode font file; the _installedFont
		/// initializer reads it.
		/// </summary>
		private static readonly string FontArialUnicodePath = System.Environment.ExpandEnvironmentVariables(@"%systemroot%\Fonts\ARIALUNI.TTF");

		public void WriteTableBasedElement(IElement element)
		{
			// Type checks are ordered: TableElement, then Stack, then Grid. Any other element is
			// ignored.
			var isTable = element is TableElement;
			var notifyProgressTable = isTable && ((TableElement)element).NotiFyProgressRow;

			var isStack = !isTable && element is Stack;
			var isGrid = !isTable && !isStack && element is Grid;

			if (!isTable && !isStack && !isGrid) return;

			var headers = new List<Header>();
			var rows = new List<RowElements>();
			var widths = new List<double>();

			// When the cursor is already inside a cell, no new table is started, and the table
			// width comes from autofit instead of the page.
			var isInCell = DocumentBuilder.CurrentParagraph.IsInCell;

			var columnsCount = 0;
			var hasHeaders = false;
			var hdrColor = Color.LightGray;
			var noGrids = false;
			var fitToContents = false;
			var aligns = new List<CellAlignment>();

			if (isTable)
			{
				var tableEle = (TableElement)element;

				// A header row is drawn only when headers exist and are neither switched off nor
				// part of an inner row table.
				hasHeaders = tableEle.Headers != null && tableEle.Headers.Count > 0 && !tableEle.NoHeaders && !tableEle.IsInnerRowTable;
				if (!tableEle.Any()) return;
				// The column count comes from the first row, so every row must have at least that
				// many entries for ElementAt below.
				columnsCount = tableEle.First().Count();
				noGrids = tableEle.WithoutGridlines;

				if (tableEle.Headers != null && tableEle.Headers.Count > 0)
				{
					widths.AddRange( AdjustWidthPercents(tableEle.Headers.Select(h => h.Width)));
					headers.AddRange(tableEle.Headers);

					aligns.AddRange(tableEle.Headers.Select(h => h.Alignment));

					if (!tableEle.HeadersColor.IsEmpty)
						hdrColor = tableEle.HeadersColor;
				}
				else
				{
					// Integer division: with 3 columns this gives 33, 33 and 34, so the last
					// column fills to 100.
					var widthv = 100 / columnsCount;
					for (var i = 0; i < columnsCount; i++)
					{
						widths.Add(i == columnsCount - 1 ? 100 - (i * widthv) : widthv);
						aligns.Add(CellAlignment.Left);
					}
				}
				rows.AddRange(tableEle);
			}
			else if (isStack)
			{
				var grid = (Stack)element;

				noGrids = true;

				// A vertical stack puts each item in its own row of one column. A horizontal stack
				// puts all items in one row with equal widths and sizes cells to their content.
				if (grid.Orientation == Stack.OrientationType.Vertical)
				{
					columnsCount = 1;
					widths.Add(100);
					rows.AddRange(grid.Select(item => new RowElements(new[] { item })));

					aligns.Add(CellAlignment.Left);
				}
				else
				{
					columnsCount = grid.Count;
					fitToContents = true;
					widths.AddRange(grid.Select(t => 100d / columnsCount));
					
					rows.Add(new RowElements(grid.Cast<IElement>()));

					aligns.AddRange(grid.Select(c => CellAlignment.Left));
				}
			}
			else
			{
				var grid = (Grid)element;

				noGrids = true;

				if (grid.Defs == null)
				{
					columnsCount = grid.First().Count;
					widths.AddRange(Enumerable.Repeat(100d / columnsCount, columnsCount));
					aligns.AddRange(Enumerable.Repeat(CellAlignment.Left, columnsCount));
				}
				else
				{
					// Grid widths are fractions; zero entries split what is left of 1. For [0.5,
					// 0, 0], nullWidth is 0.25, giving percentages 50, 25, 25.
					var nullWidth = grid.Defs.Widths.Count(w => w == 0) > 0 ? (1 - grid.Defs.Widths.Sum()) / grid.Defs.Widths.Count(w => w == 0) : 0;

					widths.AddRange(grid.Defs.Widths.Select(w => w <= 0 ? nullWidth * 100 : w * 100));
					columnsCount = widths.Count();

					// Alignments apply only when there is one per width ("R" means right, anything
					// else left); otherwise every column is left-aligned.
					if (grid.Defs.Aligns.Count() == grid.Defs.Widths.Count())
						aligns.AddRange(grid.Defs.Aligns.Select(a => a == "R" ? CellAlignment.Right : CellAlignment.Left));
					else
						aligns.AddRange(grid.Defs.Widths.Select(a => CellAlignment.Left));
				}
				rows.AddRange(grid);
			}

			if (rows.Count == 0) return;
			
			if (!isInCell)
			{
				ClearFormatting();
				DocumentBuilder.StartTable();
			}

			// Header cells are created empty here; their content is written later, once column
			// widths in points are known.
			if (hasHeaders)
			{
				DocumentBuilder.Font.Bold = true;
				for (var i = 0; i < columnsCount; i++)
				{
					var cell = DocumentBuilder.InsertCell();
					cell.CellFormat.BottomPadding = 2;
					cell.CellFormat.TopPadding = 2;
					cell.CellFormat.LeftPadding = 2;
					cell.CellFormat.RightPadding = 2;
					cell.CellFormat.Borders.Color = Color.DarkGray;
					cell.CellFormat.Borders.LineWidth = 1;
					cell.FirstParagraph.ParagraphFormat.Alignment = aligns[i] == CellAlignment.Center || aligns[i] == CellAlignment.HeaderCentered ? ParagraphAlignment.Center : aligns[i] == CellAlignment.Left ? ParagraphAlignment.Left : ParagraphAlignment.Right;
				}
				DocumentBuilder.EndRow();
			}


			DocumentBuilder.Font.Bold = false;

			var rowsCount = rows.Count;
			var cellsCount = rows.Any() ? rows.First().Count : 0;
			var rowIndex = 0;

			// First pass: build every body cell empty, with borders. A second pass below fills in
			// the content.
			foreach (var item in rows)
			{
				rowIndex++;
				int cellIndex = 0;
				for (int i = 0; i < columnsCount; i++)
				{
					var cell = DocumentBuilder.InsertCell();

					if (hasHeaders)
					{
						cell.CellFormat.BottomPadding = 2;
						cell.CellFormat.TopPadding = 2;
						cell.CellFormat.LeftPadding = 2;
						cell.CellFormat.RightPadding = 2;
					}

					cell.CellFormat.WrapText = true;

					// Without gridlines, only the outer frame gets lines: top on the first body
					// row, bottom on the last, left on the first cell and right on the last.
					if (noGrids)
					{
						cell.CellFormat.Borders.ClearFormatting();
						cell.CellFormat.Borders.Color = Color.Gray;
						cell.CellFormat.Borders.Top.LineStyle = rowIndex == 1 ? LineStyle.Single : LineStyle.None;
						cell.CellFormat.Borders.Bottom.LineStyle = rowIndex == rowsCount ? LineStyle.Single : LineStyle.None;
						cell.CellFormat.Borders.Left.LineStyle = cellIndex == 0 ? LineStyle.Single : LineStyle.None;
						cell.CellFormat.Borders.Right.LineStyle = cellIndex == cellsCount - 1 ? LineStyle.Single : LineStyle.None;
					}
					else
						cell.CellFormat.Borders.Color = Color.Gray;

					cell.FirstParagraph.ParagraphFormat.Alignment = aligns[i] == CellAlignment.Center || aligns[i] == CellAlignment.HeaderCentered ? ParagraphAlignment.Center : aligns[i] == CellAlignment.Left ? ParagraphAlignment.Left : ParagraphAlignment.Right;
					cellIndex++;
				}
				DocumentBuilder.EndRow();
			}

			var table = DocumentBuilder.EndTable();
			// Split tables get a negative top padding of -5 to close the gap to the part before
			// them.
			table.TopPadding = isTable && ((TableElement) element).IsSplittedTable ? -5 : 0;
			table.BottomPadding = 0;
			table.RightPadding = 0;
			table.LeftPadding = 0;

			double tableWidth;

			if (isInCell)
			{
				table.AllowAutoFit = true;
				table.AutoFit(AutoFitBehavior.AutoFitToWindow);
				// In a cell the table is fitted to its container, and its width is the widest
				// row's sum of cell widths.
				tableWidth = table.Rows.Cast<Aspose.Words.Tables.Row>().Max(r => r.Cells.Cast<Cell>().Sum(c => c.CellFormat.Width));
			}
			else
			{
				tableWidth = DocumentBuilder.PageSetup.PageWidth - DocumentBuilder.PageSetup.LeftMargin -
				       DocumentBuilder.PageSetup.RightMargin;
			}

			table.PreferredWidth = PreferredWidth.FromPoints(tableWidth);

			// Percentages become points; for example, 25% of a 450-point table is 112.5.
			var explicitWidths = widths.Select(i => i * tableWidth / 100).ToArray();
			table.AllowAutoFit = false;
			var rowI = 0;
			// Header content is written through the registered writers after moving the cursor
			// into each header cell.
			if (hasHeaders)
			{
				for (var i = 0; i < columnsCount; i++)
				{
					var cell = table.Rows[rowI].Cells[i];
					cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(explicitWidths[i]);
					cell.CellFormat.Width = explicitWidths[i];
					DocumentBuilder.MoveTo(cell.FirstParagraph);
					Write(headers[i].Content);
				}
				rowI++;
			}

		    if (notifyProgressTable)
		    {
		        // The progress variant walks rows through a report task. rowI is captured by the
		        // lambda and advances once per row, in the same order as the cells were built.
		        using (var progressTask = Report.CreateTask(((TableElement)element).NotifyMessage, rows, true, ((TableElement)element).Total, 0))
		        {
		            progressTask.Run(row =>
		            {
		                for (var i = 0; i < columnsCount; i++)
		                {
		                    var cell = table.Rows[rowI].Cells[i];
		                    // Content-fitted cells get no fixed width. Instead each is widened
		                    // after writing to at least its measured content width.
		                    if (!fitToContents)
		                    {
		                        cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(explicitWidths[i]);
		                        cell.CellFormat.Width = explicitWidths[i];
		                    }
		                    DocumentBuilder.MoveTo(cell.FirstParagraph);
		                    Write(row.ElementAt(i));

		                    if (fitToContents)
		                    {
		                        cell.CellFormat.Width = Math.Max(cell.CellFormat.Width, CalculateWidthOfCellContent(cell));
		                    }
		                }
		                rowI++;
		            });
		        }
		    }
		    else
		    {
		        foreach (var row in rows)
		        {
		            // Cancellation returns with the table partly filled and skips the autofit,
		            // shading and header colour below.
		            if (Report.Canceled) return;
		            for (var i = 0; i < columnsCount; i++)
		            {
		                var cell = table.Rows[rowI].Cells[i];
		                if (!fitToContents)
		                {
		                    cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(explicitWidths[i]);
		                    cell.CellFormat.Width = explicitWidths[i];
		                }
		                DocumentBuilder.MoveTo(cell.FirstParagraph);
		                Write(row.ElementAt(i));

		                if (fitToContents)
		                {
		                    cell.CellFormat.Width = Math.Max(cell.CellFormat.Width, CalculateWidthOfCellContent(cell));
		                }
		            }
		            rowI++;
		        }
		    }

			if (Report.Canceled) return;

			if (fitToContents)
				table.AutoFit(AutoFitBehavior.AutoFitToContents);
			else
				table.AutoFit(AutoFitBehavior.FixedColumnWidths);

#region Colors
			// The colour comes from the first paragraph of the new table's first cell; Transparent
			// is changed to Empty before it is applied as table shading.
			if (isInCell)
			{
				var para = table.Rows[0].Cells[0].FirstParagraph.ParentNode as Cell;

				if (para != null)
				{
					var color = para.FirstParagraph.ParagraphFormat.Shading.BackgroundPatternColor;

					if (color == Color.Transparent)
						color = Color.Empty;

					table.SetShading(TextureIndex.TextureNone, DocumentBuilder.Font.Shading.ForegroundPatternColor, color);
				}
			}
			else
				table.SetShading(TextureIndex.TextureNone, DocumentBuilder.Font.Shading.ForegroundPatternColor,
					 Color.Empty);

			// Stacks and grids lose all borders here, including the frame set in the first pass;
			// only TableElement keeps its lines.
			if (!isTable)
				table.ClearBorders();

			if (!hasHeaders) return;

			// The header row is the table's first row; it is shaded LightGray unless HeadersColor
			// was set.
			foreach (var cell in table.Rows[0].Cells)
			{
				var c = (Cell) cell;
				c.CellFormat.Shading.BackgroundPatternColor = hdrColor;
			}
#endregion

		}

		/// <summary>
		/// Adds up the measured widths of all runs in all paragraphs, so text split across
		/// paragraphs adds to one total instead of taking the widest.
		/// </summary>
		public double CalculateWidthOfCellContent(Cell cell)
		{
			double result = 0;
			foreach (Paragraph paragraph in cell.Paragraphs)
			{
				foreach (Run run in paragraph.Runs)
				{
					// Runs starting with " HYPERLINK" are skipped.
					if (run.Text.IndexOf(" HYPERLINK") == 0)
						continue;
					using (var bitmap = new Bitmap(1, 1))
					{
						bitmap.SetResolution(96, 96);
						using (var grax = Graphics.FromImage(bitmap))
						{
							// Measures with GDI+ on a 96-dpi scratch bitmap, using the run's
							// bidirectional font size.
							using (System.Drawing.Font f = new System.Drawing.Font(run.Font.Name, (float)run.Font.SizeBi))
							{
								SizeF s = grax.MeasureString(run.Text, f);
								result += s.Width;
							}
						}
					}
				}
				foreach (Table table in cell.Tables)
				{
					result += table.LeftPadding + table.RightPadding;
				}
				// Each paragraph also adds the paddings of the cell's tables and 12 units for its
				// carriage return.
				result += 12; // Carriage Return
			}
			return result;
		}

		public void PutBookmark(string bookmarkName)
		{
			if (String.IsNullOrEmpty(bookmarkName))
				return;
			// The name is first made into a valid document id; the start and end are placed
			// together, so the bookmark spans nothing at the cursor.
			var bookMarkId = DocContentUtils.GetValidDocId(bookmarkName, false);
			DocumentBuilder.StartBookmark(bookMarkId);
			DocumentBuilder.EndBookmark(bookMarkId);
		}

		public void ClearWriters()
		{
			_writers.Clear();
			// After this the map is null, so Register, Get and Write fail until a new instance is
			// used.
			_writers = null;
		}
	}
}
