// Stand-in, written for this project, for the word-processing library's document builder: a cursor in a
// document that writes text, paragraphs, tables, pictures, links, bookmarks and fields where it stands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        /// <summary>A table being built: its row that still takes cells (or none) and the paragraph after it.</summary>
        private class TableFrame
        {
            public Table Table;
            public Row Row;
            public Paragraph After;
        }

        private readonly Stack<TableFrame> _tables = new Stack<TableFrame>();
        private Paragraph _paragraph;

        /// <summary>The builder starts at the end of the document.</summary>
        public DocumentBuilder(Document document)
        {
            Document = document;
            Font = new Font();
            CellFormat = new CellFormat();
            MoveToDocumentEnd();
        }

        public Document Document { get; private set; }
        /// <summary>The font of the text written from here on.</summary>
        public Font Font { get; private set; }
        /// <summary>The format that each new cell starts with.</summary>
        public CellFormat CellFormat { get; private set; }

        /// <summary>The paragraph the cursor is in; the cursor stands at its end.</summary>
        public Paragraph CurrentParagraph
        {
            get { return _paragraph; }
        }

        /// <summary>The current paragraph's format; new paragraphs after it take a copy of it.</summary>
        public ParagraphFormat ParagraphFormat
        {
            get { return _paragraph.ParagraphFormat; }
        }

        public PageSetup PageSetup
        {
            get { return _paragraph.GetAncestor<Section>().PageSetup; }
        }

        public void Write(string text)
        {
            _paragraph.AppendChild(new Run(Document, text, Font.Clone()));
        }

        public void Writeln(string text)
        {
            Write(text);
            InsertParagraph();
        }

        public void Writeln()
        {
            InsertParagraph();
        }

        /// <summary>Ends the current paragraph; the cursor moves to a new one after it.</summary>
        public Paragraph InsertParagraph()
        {
            var paragraph = new Paragraph(Document) { ParagraphFormat = _paragraph.ParagraphFormat.Clone() };
            _paragraph.ParentNode.InsertAfter(paragraph, _paragraph);
            _paragraph = paragraph;
            return paragraph;
        }

        public void InsertBreak(BreakType breakType)
        {
            InsertParagraph();
        }

        /// <summary>Inserts a field, e.g. PAGE, showing fieldValue until the word processor updates it.</summary>
        public void InsertField(string fieldCode, string fieldValue)
        {
            _paragraph.AppendChild(new FieldNode(Document, fieldCode, fieldValue, Font.Clone()));
        }

        /// <summary>Writes text that links to a URL, or with isBookmark to the bookmark of that name.</summary>
        public void InsertHyperlink(string displayText, string urlOrBookmark, bool isBookmark)
        {
            var link = new HyperlinkNode(Document, urlOrBookmark, isBookmark);
            link.AppendChild(new Run(Document, displayText, Font.Clone()));
            _paragraph.AppendChild(link);
        }

        /// <summary>Puts HTML into the document as a block of its own (see HtmlChunk).</summary>
        public void InsertHtml(string html)
        {
            PlaceBlock(new HtmlChunk(Document, html));
        }

        public void StartBookmark(string bookmarkName)
        {
            _paragraph.AppendChild(new BookmarkStart(Document, bookmarkName));
        }

        public void EndBookmark(string bookmarkName)
        {
            _paragraph.AppendChild(new BookmarkEnd(Document, bookmarkName));
        }

        public Shape InsertImage(System.Drawing.Image image)
        {
            var stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            return InsertShape(Shape.FromBytes(Document, stream.ToArray()));
        }

        /// <summary>Inserts the image at width x height points.</summary>
        public Shape InsertImage(System.Drawing.Image image, double width, double height)
        {
            var shape = InsertImage(image);
            shape.Width = width;
            shape.Height = height;
            return shape;
        }

        public Shape InsertImage(string fileName)
        {
            return InsertShape(Shape.FromBytes(Document, File.ReadAllBytes(fileName)));
        }

        /// <summary>Inserts the image read from the stream (from its start) at width x height points.</summary>
        public Shape InsertImage(Stream stream, double width, double height)
        {
            var bytes = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(bytes);
            var shape = InsertShape(Shape.FromBytes(Document, bytes.ToArray()));
            shape.Width = width;
            shape.Height = height;
            return shape;
        }

        private Shape InsertShape(Shape shape)
        {
            _paragraph.AppendChild(shape);
            return shape;
        }

        /// <summary>Starts a table where the cursor stands; it gets its cells from InsertCell.</summary>
        public Table StartTable()
        {
            var table = new Table(Document);
            PlaceBlock(table);
            _tables.Push(new TableFrame { Table = table, After = _paragraph });
            return table;
        }

        /// <summary>
        /// Adds a cell to the current row of the table being built (a new row after EndRow) and moves
        /// into its paragraph. With no table being built, a table is started where the cursor stands,
        /// inside a cell when the cursor is in one.
        /// </summary>
        public Cell InsertCell()
        {
            if (_tables.Count == 0)
            {
                StartTable();
            }
            var frame = _tables.Peek();
            if (frame.Row == null)
            {
                frame.Row = new Row(Document);
                frame.Table.AppendChild(frame.Row);
            }
            var cell = new Cell(Document) { CellFormat = CellFormat.Clone() };
            frame.Row.AppendChild(cell);
            var paragraph = new Paragraph(Document) { ParagraphFormat = _paragraph.ParagraphFormat.Clone() };
            cell.AppendChild(paragraph);
            _paragraph = paragraph;
            return cell;
        }

        /// <summary>Ends the current row; the next cell starts a new one.</summary>
        public Row EndRow()
        {
            var frame = CurrentFrame();
            var row = frame.Row;
            frame.Row = null;
            return row;
        }

        /// <summary>Ends the table being built; the cursor moves to the paragraph after it.</summary>
        public Table EndTable()
        {
            var frame = CurrentFrame();
            _tables.Pop();
            _paragraph = frame.After;
            return frame.Table;
        }

        private TableFrame CurrentFrame()
        {
            if (_tables.Count == 0)
            {
                throw new InvalidOperationException("No table is being built.");
            }
            return _tables.Peek();
        }

        /// <summary>Moves the cursor to the end of the paragraph (or of the paragraph holding the node).</summary>
        public void MoveTo(Node node)
        {
            _tables.Clear();
            _paragraph = node as Paragraph ?? node.GetAncestor<Paragraph>();
        }

        /// <summary>Moves the cursor to the end of the last paragraph of the document.</summary>
        public void MoveToDocumentEnd()
        {
            _tables.Clear();
            var body = Document.Sections.Last().Body;
            _paragraph = body.Children.LastOrDefault() as Paragraph;
            if (_paragraph == null)
            {
                _paragraph = new Paragraph(Document);
                body.AppendChild(_paragraph);
            }
        }

        /// <summary>Moves the cursor into the header or footer of the current section, making it if need be.</summary>
        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            _tables.Clear();
            var section = _paragraph.GetAncestor<Section>();
            _paragraph = section.HeadersFooters.GetOrAdd(headerFooterType).Children.OfType<Paragraph>().First();
        }

        /// <summary>
        /// Puts a block (table, HTML) where the cursor stands: before the current paragraph when that is
        /// empty, else after it with a new paragraph behind. Either way the cursor ends in the paragraph
        /// right after the block.
        /// </summary>
        private void PlaceBlock(Node block)
        {
            var parent = _paragraph.ParentNode;
            if (_paragraph.Children.Count == 0)
            {
                parent.InsertBefore(block, _paragraph);
                return;
            }
            parent.InsertAfter(block, _paragraph);
            var after = new Paragraph(Document) { ParagraphFormat = _paragraph.ParagraphFormat.Clone() };
            parent.InsertAfter(after, block);
            _paragraph = after;
        }
    }
}
