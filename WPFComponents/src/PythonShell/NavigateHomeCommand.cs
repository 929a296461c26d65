/*
 * Moves the caret to the start of its line. On a line that begins with a shell prompt, it moves to
 * just after the prompt instead.
 */
using System;
using System.Windows.Input;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell
{
    public class NavigateHomeCommand : ICommand
    {
        private readonly SyntaxEditor _editor;
        private readonly PythonShellDocument _document;

        public NavigateHomeCommand(SyntaxEditor editor)
        {
            _editor = editor;
            // The cast runs at construction and throws if the editor's document is not a
            // PythonShellDocument.
            _document = (PythonShellDocument)_editor.Document;
        }

        public void Execute(object parameter)
        {
            IEditorView view = _editor.GetView(EditorViewPlacement.Top);
            TextPosition startPosition = _editor.Caret.Position;
            TextPosition startLine = view.PositionFinder.GetPositionForLineStart(startPosition);

            // The tag is searched at the line's start offset, so only a prompt that covers the
            // first character of the line counts.
            TaggedRangeStore.TaggedTextRange promptTag = _document.TaggedRangeStore.GetTaggedInOffset(view.PositionToOffset(startLine), "ShellPrompt");

            if (promptTag != null)
                _editor.Caret.Position = new TextPosition(startLine.Line, 4);
            else
                _editor.Caret.Position = startLine;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
