// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// Plain stand-in for the code editor: a text box that shows an <see cref="EditorDocument"/>.
    /// What the user types is worked out from the box's text and made as a document change
    /// (Enter, typing, paste or delete), so DocumentTextChanging handlers can cancel it, in which
    /// case the box goes back to the document's text. Changes that code makes to the document are
    /// shown in the box, and the caret moves with the text after it.
    /// </summary>
    public class SyntaxEditor : TextBox
    {
        private readonly EditorView _view;
        private EditorDocument _document;
        private bool _syncing;
        private int _changeDepth;
        private int _caretOffset;

        public SyntaxEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            IsUndoEnabled = false;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new FontFamily("Consolas, Courier New");

            _view = new EditorView(this);
            Caret = new EditorCaret(this);
            Document = new EditorDocument();

            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((sender, e) => _view.RaiseTextAreaLayout()));
            Unloaded += (sender, e) => _view.RaiseMarginsDestroyed(e);
        }

        public EditorDocument Document
        {
            get { return _document; }
            set
            {
                if (_document != null)
                {
                    _document.TextChanging -= OnDocumentTextChanging;
                    _document.TextChanged -= OnDocumentTextChanged;
                }
                _document = value ?? new EditorDocument();
                _document.TextChanging += OnDocumentTextChanging;
                _document.TextChanged += OnDocumentTextChanged;

                _caretOffset = 0;
                ShowDocumentText();
            }
        }

        public IEditorView ActiveView
        {
            get { return _view; }
        }

        public EditorCaret Caret { get; private set; }

        public event EventHandler<EditorSnapshotChangingEventArgs> DocumentTextChanging;

        public event EventHandler<EditorSnapshotChangedEventArgs> DocumentTextChanged;

        public IEditorView GetView(EditorViewPlacement placement)
        {
            return _view;
        }

        /// <summary>
        /// Turns an edit made in the box into a document change: the text between the common
        /// start and the common end of the old and new text is what was replaced.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_syncing)
                return;

            string oldText = _document.CurrentSnapshot.Text;
            string newText = Text;
            int prefix = 0;
            int shorter = Math.Min(oldText.Length, newText.Length);
            while (prefix < shorter && oldText[prefix] == newText[prefix])
                prefix++;
            int suffix = 0;
            while (suffix < shorter - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
                suffix++;

            var range = new TextRange(prefix, oldText.Length - suffix);
            string inserted = newText.Substring(prefix, newText.Length - suffix - prefix).Replace("\r\n", "\n");

            ITextChangeType changeType;
            if (inserted == "\n")
                changeType = TextChangeTypes.Enter;
            else if (inserted.Length == 0)
                changeType = TextChangeTypes.Delete;
            else if (inserted.Length == 1)
                changeType = TextChangeTypes.Typing;
            else
                changeType = TextChangeTypes.Paste;

            // In document offsets the caret stood after the replaced text; changes move it from there.
            _caretOffset = range.EndOffset;
            _changeDepth++;
            try
            {
                _document.ReplaceText(changeType, range, inserted);
            }
            finally
            {
                _changeDepth--;
            }
            ShowDocumentText();
        }

        private void OnDocumentTextChanging(object sender, EditorSnapshotChangingEventArgs e)
        {
            var handler = DocumentTextChanging;
            if (handler != null)
                handler(this, e);
        }

        private void OnDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
        {
            // A change made by code while nothing else is under way starts from the box's caret.
            if (_changeDepth == 0)
                _caretOffset = CaretIndex;

            var operation = e.TextChange.Operations[0];
            int removedEnd = operation.StartOffset + operation.DeletionLength;
            if (_caretOffset >= removedEnd)
                _caretOffset += operation.InsertedText.Length - operation.DeletionLength;
            else if (_caretOffset > operation.StartOffset)
                _caretOffset = operation.StartOffset;

            ShowDocumentText();
            _view.RaiseTextAreaLayout();

            var handler = DocumentTextChanged;
            if (handler == null)
                return;
            _changeDepth++;
            try
            {
                handler(this, e);
            }
            finally
            {
                _changeDepth--;
            }
        }

        private void ShowDocumentText()
        {
            string text = _document.CurrentSnapshot.Text;
            if (Text != text)
            {
                _syncing = true;
                try
                {
                    Text = text;
                }
                finally
                {
                    _syncing = false;
                }
            }

            CaretIndex = Math.Max(0, Math.Min(_caretOffset, text.Length));
            if (CaretIndex == text.Length)
                ScrollToEnd();
        }
    }
}
