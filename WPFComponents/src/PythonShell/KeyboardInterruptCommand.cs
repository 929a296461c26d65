/*
 * Handles the interrupt key in the shell. With nothing selected in the top view it aborts the
 * running code; otherwise it copies the selection to the clipboard.
 */
using System;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using WPFComponents.PythonShell.Language;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell
{
    class KeyboardInterruptCommand : ICommand
    {
        private CodeExecuter _codeExecuter;
        private readonly SyntaxEditor _editor;

        public KeyboardInterruptCommand(CodeExecuter codeExecuter, SyntaxEditor editor)
        {
            _codeExecuter = codeExecuter;
            _editor = editor;
        }

        public void Execute(object parameter)
        {
            // Only the top view's selection is checked. A zero-length selection has nothing to
            // copy, so the key aborts execution instead.
            if (_editor.GetView(EditorViewPlacement.Top).Selection.Length == 0)
                _codeExecuter.Abort();
            else
                _editor.GetView(EditorViewPlacement.Top).CopyToClipboard();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
