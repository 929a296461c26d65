// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// The view of a <see cref="SyntaxEditor"/>; its text area is the editor's own text box.
    /// </summary>
    public class EditorView : IEditorView
    {
        internal EditorView(SyntaxEditor syntaxEditor)
        {
            SyntaxEditor = syntaxEditor;
            Selection = new EditorSelection(syntaxEditor);
            PositionFinder = new EditorPositionFinder();
        }

        public SyntaxEditor SyntaxEditor { get; private set; }

        public EditorSelection Selection { get; private set; }

        public EditorPositionFinder PositionFinder { get; private set; }

        public TextPosition FirstVisiblePosition
        {
            get { return new TextPosition(Math.Max(0, SyntaxEditor.GetFirstVisibleLineIndex()), 0); }
        }

        /// <summary>
        /// Each shown line with its bounds in the editor and its text without the line end; empty
        /// before the editor is laid out.
        /// </summary>
        public IList<IEditorViewLine> VisibleViewLines
        {
            get
            {
                var lines = new List<IEditorViewLine>();
                int first = SyntaxEditor.GetFirstVisibleLineIndex();
                int last = SyntaxEditor.GetLastVisibleLineIndex();
                if (first < 0 || last < 0)
                    return lines;

                for (int line = first; line <= last; line++)
                {
                    int offset = SyntaxEditor.GetCharacterIndexFromLineIndex(line);
                    if (offset < 0)
                        break;
                    Rect caretRect = SyntaxEditor.GetRectFromCharacterIndex(offset);
                    var bounds = new Rect(0, caretRect.Top, SyntaxEditor.ActualWidth, caretRect.Height);
                    string text = (SyntaxEditor.GetLineText(line) ?? string.Empty).TrimEnd('\r', '\n');
                    lines.Add(new EditorViewLine(bounds, text));
                }
                return lines;
            }
        }

        public FrameworkElement VisualElement
        {
            get { return SyntaxEditor; }
        }

        public ITextSnapshotReader GetReader()
        {
            return SyntaxEditor.Document.CurrentSnapshot.GetReader(SyntaxEditor.CaretIndex);
        }

        public int PositionToOffset(TextPosition position)
        {
            return SyntaxEditor.Document.CurrentSnapshot.PositionToOffset(position);
        }

        public Rect TransformFromTextArea(Rect bounds)
        {
            return bounds;
        }

        public void CopyToClipboard()
        {
            SyntaxEditor.Copy();
        }

        public event RoutedEventHandler MarginsDestroyed;

        public event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout;

        internal void RaiseMarginsDestroyed(RoutedEventArgs e)
        {
            var handler = MarginsDestroyed;
            if (handler != null)
                handler(this, e);
        }

        internal void RaiseTextAreaLayout()
        {
            var handler = TextAreaLayout;
            if (handler != null)
                handler(this, new TextViewTextAreaLayoutEventArgs());
        }
    }

    /// <summary>
    /// The selected text of a view, as document offsets.
    /// </summary>
    public class EditorSelection
    {
        private readonly SyntaxEditor _editor;

        internal EditorSelection(SyntaxEditor editor)
        {
            _editor = editor;
        }

        /// <summary>Setting it keeps the end where it is (or moves it up to the start).</summary>
        public int StartOffset
        {
            get { return _editor.SelectionStart; }
            set
            {
                int end = EndOffset;
                _editor.Select(value, Math.Max(0, end - value));
            }
        }

        /// <summary>Setting it keeps the start where it is.</summary>
        public int EndOffset
        {
            get { return _editor.SelectionStart + _editor.SelectionLength; }
            set
            {
                int start = _editor.SelectionStart;
                _editor.Select(start, Math.Max(0, value - start));
            }
        }

        public int Length
        {
            get { return _editor.SelectionLength; }
        }
    }

    /// <summary>
    /// Finds positions of a view's lines.
    /// </summary>
    public class EditorPositionFinder
    {
        internal EditorPositionFinder()
        {
        }

        public TextPosition GetPositionForLineStart(TextPosition position)
        {
            return new TextPosition(position.Line, 0);
        }
    }
}
