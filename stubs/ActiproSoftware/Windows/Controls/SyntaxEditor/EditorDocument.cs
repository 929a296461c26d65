// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// The document an editor shows. Each change is offered to TextChanging (where it can be
    /// cancelled), then makes a new snapshot and is told through TextChanged. Line ends are kept
    /// as "\n": a "\r\n" in inserted text becomes "\n".
    /// </summary>
    public class EditorDocument : ICodeDocument
    {
        private ITextSnapshot _currentSnapshot = new TextSnapshot(string.Empty);

        public EditorDocument()
        {
            TabSize = 4;
            UndoHistory = new UndoHistory();
            OutliningManager = new OutliningManager();
        }

        public ITextSnapshot CurrentSnapshot
        {
            get { return _currentSnapshot; }
        }

        public ISyntaxLanguage Language { get; set; }

        public int TabSize { get; set; }

        public UndoHistory UndoHistory { get; private set; }

        public OutliningManager OutliningManager { get; private set; }

        public event EventHandler<EditorSnapshotChangingEventArgs> TextChanging;

        public event EventHandler<EditorSnapshotChangedEventArgs> TextChanged;

        public bool AppendText(ITextChangeType changeType, string text)
        {
            int end = _currentSnapshot.Length;
            return ReplaceText(changeType, new TextRange(end, end), text);
        }

        public bool InsertText(ITextChangeType changeType, int offset, string text)
        {
            return ReplaceText(changeType, new TextRange(offset, offset), text);
        }

        public bool DeleteText(ITextChangeType changeType, TextRange textRange)
        {
            return ReplaceText(changeType, textRange, string.Empty);
        }

        /// <summary>
        /// Replaces the range with the text; false when a TextChanging handler cancelled it.
        /// </summary>
        public bool ReplaceText(ITextChangeType changeType, TextRange textRange, string text)
        {
            text = (text ?? string.Empty).Replace("\r\n", "\n");
            int start = Math.Max(0, Math.Min(textRange.StartOffset, _currentSnapshot.Length));
            int end = Math.Max(start, Math.Min(textRange.EndOffset, _currentSnapshot.Length));

            var change = new TextChange(changeType, new TextChangeOperation(start, end - start, text));
            var changing = new EditorSnapshotChangingEventArgs(change);
            var changingHandler = TextChanging;
            if (changingHandler != null)
                changingHandler(this, changing);
            if (changing.Cancel)
                return false;

            _currentSnapshot = new TextSnapshot(_currentSnapshot.Text.Remove(start, end - start).Insert(start, text));
            UndoHistory.Record(change);

            var changedHandler = TextChanged;
            if (changedHandler != null)
            {
                var changedRange = new TextSnapshotRange(_currentSnapshot, new TextRange(start, start + text.Length));
                changedHandler(this, new EditorSnapshotChangedEventArgs(change, changedRange, changeType == TextChangeTypes.Typing ? text : null));
            }
            return true;
        }
    }
}
