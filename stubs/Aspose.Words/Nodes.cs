// Stand-in, written for this project, for the word-processing library's document tree: a document holds
// sections, a section a body and footers, those hold paragraphs and tables, a paragraph holds runs and
// other inline nodes. DocxWriter hands the tree on to DocumentFormat.OpenXml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    public enum ImportFormatMode
    {
        KeepSourceFormatting
    }

    public abstract class Node
    {
        protected Node(Document document)
        {
            Document = document;
        }

        internal Document Document { get; set; }
        public CompositeNode ParentNode { get; internal set; }

        /// <summary>A copy of the node (with its children when deep), not yet in any tree.</summary>
        internal abstract Node Clone(bool deep);

        internal T GetAncestor<T>() where T : CompositeNode
        {
            for (var node = ParentNode; node != null; node = node.ParentNode)
            {
                var match = node as T;
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        internal void SetDocument(Document document)
        {
            Document = document;
            var composite = this as CompositeNode;
            if (composite != null)
            {
                foreach (var child in composite.Children)
                {
                    child.SetDocument(document);
                }
            }
        }
    }

    public abstract class CompositeNode : Node
    {
        private readonly List<Node> _children = new List<Node>();

        protected CompositeNode(Document document)
            : base(document)
        {
        }

        /// <summary>The child nodes at the time of the call, so nodes may be moved while they are read.</summary>
        public IEnumerable<Node> ChildNodes
        {
            get { return _children.ToList(); }
        }

        internal IList<Node> Children
        {
            get { return _children; }
        }

        /// <summary>Adds the node as the last child, taking it away from its former parent.</summary>
        public Node AppendChild(Node node)
        {
            Detach(node);
            _children.Add(node);
            node.ParentNode = this;
            return node;
        }

        internal void InsertBefore(Node node, Node reference)
        {
            Detach(node);
            _children.Insert(_children.IndexOf(reference), node);
            node.ParentNode = this;
        }

        internal void InsertAfter(Node node, Node reference)
        {
            Detach(node);
            _children.Insert(_children.IndexOf(reference) + 1, node);
            node.ParentNode = this;
        }

        private static void Detach(Node node)
        {
            if (node.ParentNode != null)
            {
                node.ParentNode._children.Remove(node);
                node.ParentNode = null;
            }
        }

        internal IEnumerable<Node> Descendants
        {
            get
            {
                foreach (var child in _children)
                {
                    yield return child;
                    var composite = child as CompositeNode;
                    if (composite != null)
                    {
                        foreach (var descendant in composite.Descendants)
                        {
                            yield return descendant;
                        }
                    }
                }
            }
        }

        protected T CloneChildren<T>(T copy, bool deep) where T : CompositeNode
        {
            if (deep)
            {
                foreach (var child in _children)
                {
                    copy.AppendChild(child.Clone(true));
                }
            }
            return copy;
        }
    }

    /// <summary>The child nodes of one kind of a composite node; Add appends to the parent.</summary>
    public class NodeCollection<T> : IEnumerable<T> where T : Node
    {
        private readonly CompositeNode _parent;

        internal NodeCollection(CompositeNode parent)
        {
            _parent = parent;
        }

        public T this[int index]
        {
            get { return _parent.Children.OfType<T>().ElementAt(index); }
        }

        internal int Count
        {
            get { return _parent.Children.OfType<T>().Count(); }
        }

        public void Add(T node)
        {
            _parent.AppendChild(node);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _parent.Children.OfType<T>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Document : CompositeNode
    {
        /// <summary>A new document has one section whose body holds one empty paragraph.</summary>
        public Document()
            : base(null)
        {
            Document = this;
            var section = new Section(this);
            section.Body.AppendChild(new Paragraph(this));
            AppendChild(section);
        }

        private Document(bool empty)
            : base(null)
        {
            Document = this;
        }

        public NodeCollection<Section> Sections
        {
            get { return new NodeCollection<Section>(this); }
        }

        public Section FirstSection
        {
            get { return Sections.FirstOrDefault(); }
        }

        public Range Range
        {
            get { return new Range(this); }
        }

        /// <summary>A copy of a node of another document, made part of this one (not yet placed in it).</summary>
        public Node ImportNode(Node srcNode, bool isImportChildren, ImportFormatMode importFormatMode)
        {
            var copy = srcNode.Clone(isImportChildren);
            copy.SetDocument(this);
            return copy;
        }

        /// <summary>Writes the document as .docx (see DocxWriter and OoxmlSaveOptions).</summary>
        public void Save(Stream stream, SaveOptions saveOptions)
        {
            var ooxml = saveOptions as OoxmlSaveOptions;
            if (ooxml != null && !string.IsNullOrEmpty(ooxml.Password))
            {
                throw new NotSupportedException("Password-protected documents cannot be written: the served document libraries do not encrypt.");
            }
            DocxWriter.Write(this, stream);
        }

        internal override Node Clone(bool deep)
        {
            return CloneChildren(new Document(true), deep);
        }
    }

    public class Section : CompositeNode
    {
        public Section(Document document)
            : base(document)
        {
            PageSetup = new PageSetup();
            HeadersFooters = new HeaderFooterCollection(this);
            AppendChild(new Body(document));
        }

        private Section(Document document, PageSetup pageSetup)
            : base(document)
        {
            PageSetup = pageSetup;
            HeadersFooters = new HeaderFooterCollection(this);
        }

        public PageSetup PageSetup { get; private set; }
        public HeaderFooterCollection HeadersFooters { get; private set; }

        public Body Body
        {
            get { return Children.OfType<Body>().First(); }
        }

        internal override Node Clone(bool deep)
        {
            var copy = CloneChildren(new Section(Document, PageSetup.Clone()), deep);
            if (!deep)
            {
                copy.AppendChild(new Body(Document));
            }
            copy.HeadersFooters.IsLinkedToPrevious = HeadersFooters.IsLinkedToPrevious;
            return copy;
        }
    }

    public class Body : CompositeNode
    {
        internal Body(Document document)
            : base(document)
        {
        }

        public NodeCollection<Tables.Table> Tables
        {
            get { return new NodeCollection<Tables.Table>(this); }
        }

        internal override Node Clone(bool deep)
        {
            return CloneChildren(new Body(Document), deep);
        }
    }

    public enum HeaderFooterType
    {
        FooterPrimary
    }

    public class HeaderFooter : CompositeNode
    {
        internal HeaderFooter(Document document, HeaderFooterType type)
            : base(document)
        {
            HeaderFooterType = type;
        }

        internal HeaderFooterType HeaderFooterType { get; private set; }

        internal override Node Clone(bool deep)
        {
            return CloneChildren(new HeaderFooter(Document, HeaderFooterType), deep);
        }
    }

    /// <summary>The headers and footers of a section; they are children of the section.</summary>
    public class HeaderFooterCollection
    {
        private readonly Section _section;

        internal HeaderFooterCollection(Section section)
        {
            _section = section;
        }

        internal bool IsLinkedToPrevious { get; set; }

        /// <summary>
        /// Linked, the section shows the previous section's headers and footers and its own are not
        /// written; unlinked, it keeps its own.
        /// </summary>
        public void LinkToPrevious(bool isLinkToPrevious)
        {
            IsLinkedToPrevious = isLinkToPrevious;
        }

        internal HeaderFooter GetOrAdd(HeaderFooterType type)
        {
            var found = _section.Children.OfType<HeaderFooter>().FirstOrDefault(h => h.HeaderFooterType == type);
            if (found == null)
            {
                found = new HeaderFooter(_section.Document, type);
                found.AppendChild(new Paragraph(_section.Document));
                _section.AppendChild(found);
            }
            return found;
        }

        internal IEnumerable<HeaderFooter> All
        {
            get { return _section.Children.OfType<HeaderFooter>(); }
        }
    }

    public class Paragraph : CompositeNode
    {
        public Paragraph(Document document)
            : base(document)
        {
            ParagraphFormat = new ParagraphFormat();
            ParagraphBreakFont = new Font();
        }

        public ParagraphFormat ParagraphFormat { get; internal set; }

        /// <summary>The font of the paragraph mark; an empty paragraph takes its height from it.</summary>
        public Font ParagraphBreakFont { get; private set; }

        public bool IsInCell
        {
            get { return ParentNode is Tables.Cell; }
        }

        /// <summary>The runs of the paragraph, those of its hyperlinks included.</summary>
        public IEnumerable<Run> Runs
        {
            get { return Descendants.OfType<Run>().ToList(); }
        }

        internal override Node Clone(bool deep)
        {
            var copy = CloneChildren(new Paragraph(Document), deep);
            copy.ParagraphFormat = ParagraphFormat.Clone();
            copy.ParagraphBreakFont = ParagraphBreakFont.Clone();
            return copy;
        }
    }

    public class Run : Node
    {
        public Run(Document document)
            : base(document)
        {
            Text = "";
            Font = new Font();
        }

        internal Run(Document document, string text, Font font)
            : base(document)
        {
            Text = text;
            Font = font;
        }

        public string Text { get; set; }
        public Font Font { get; private set; }

        internal override Node Clone(bool deep)
        {
            return new Run(Document, Text, Font.Clone());
        }
    }

    /// <summary>A hyperlink in a paragraph: its runs are the text shown for it.</summary>
    internal class HyperlinkNode : CompositeNode
    {
        public HyperlinkNode(Document document, string target, bool isBookmark)
            : base(document)
        {
            Target = target;
            IsBookmark = isBookmark;
        }

        public string Target { get; private set; }
        public bool IsBookmark { get; private set; }

        internal override Node Clone(bool deep)
        {
            return CloneChildren(new HyperlinkNode(Document, Target, IsBookmark), deep);
        }
    }

    /// <summary>A field such as PAGE, with the text it shows until it is updated.</summary>
    internal class FieldNode : Node
    {
        public FieldNode(Document document, string code, string result, Font font)
            : base(document)
        {
            Code = code;
            Result = result;
            Font = font;
        }

        public string Code { get; private set; }
        public string Result { get; private set; }
        public Font Font { get; private set; }

        internal override Node Clone(bool deep)
        {
            return new FieldNode(Document, Code, Result, Font.Clone());
        }
    }

    internal class BookmarkStart : Node
    {
        public BookmarkStart(Document document, string name)
            : base(document)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal override Node Clone(bool deep)
        {
            return new BookmarkStart(Document, Name);
        }
    }

    internal class BookmarkEnd : Node
    {
        public BookmarkEnd(Document document, string name)
            : base(document)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal override Node Clone(bool deep)
        {
            return new BookmarkEnd(Document, Name);
        }
    }

    /// <summary>
    /// HTML put into the document as it is; it is written as an HTML part that the word processor
    /// converts when it opens the file.
    /// </summary>
    internal class HtmlChunk : Node
    {
        public HtmlChunk(Document document, string html)
            : base(document)
        {
            Html = html;
        }

        public string Html { get; private set; }

        internal override Node Clone(bool deep)
        {
            return new HtmlChunk(Document, Html);
        }
    }

    public class Bookmark
    {
        internal Bookmark(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BookmarkCollection : IEnumerable
    {
        private readonly List<Bookmark> _bookmarks;

        internal BookmarkCollection(IEnumerable<Bookmark> bookmarks)
        {
            _bookmarks = bookmarks.ToList();
        }

        public int Count
        {
            get { return _bookmarks.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _bookmarks.GetEnumerator();
        }
    }

    /// <summary>The whole text of a document, as far as callers look at it: its bookmarks.</summary>
    public class Range
    {
        private readonly CompositeNode _node;

        internal Range(CompositeNode node)
        {
            _node = node;
        }

        public BookmarkCollection Bookmarks
        {
            get { return new BookmarkCollection(_node.Descendants.OfType<BookmarkStart>().Select(b => new Bookmark(b.Name))); }
        }
    }
}
