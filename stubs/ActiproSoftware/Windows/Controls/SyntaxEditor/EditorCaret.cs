// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Windows.Media;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// The caret of an editor, as a line and character of its document.
    /// </summary>
    public class EditorCaret
    {
        private readonly SyntaxEditor _editor;

        internal EditorCaret(SyntaxEditor editor)
        {
            _editor = editor;
        }

        public TextPosition Position
        {
            get { return _editor.Document.CurrentSnapshot.OffsetToPosition(_editor.CaretIndex); }
            set { _editor.CaretIndex = _editor.Document.CurrentSnapshot.PositionToOffset(value); }
        }

        /// <summary>
        /// Stops the caret blinking, showing it still or (isVisible false) hiding it, until
        /// <see cref="ResumeBlinking"/>.
        /// </summary>
        public void SuspendBlinking(bool isVisible)
        {
            if (!isVisible)
                _editor.CaretBrush = Brushes.Transparent;
        }

        public void ResumeBlinking()
        {
            _editor.ClearValue(System.Windows.Controls.Primitives.TextBoxBase.CaretBrushProperty);
        }
    }
}
