/*
 * Replaces the shell document's code text with the next or previous entry of a history sequence,
 * looked up from the text currently in the document. The direction is fixed when the command is
 * created.
 */
using System;
using System.Windows.Input;

namespace WPFComponents.PythonShell.History
{
    class HistoryNavigateCommand : ICommand
    {
        public enum Direction
        {
            Next,
            Previous
        }
        private HistoryContainer _historyContainer;
        private PythonShellDocument _document;
        /// <summary>
        /// Set only in the constructor, so an instance always steps one way; Next and Previous need
        /// separate commands.
        /// </summary>
        private Direction _direction;

        public HistoryNavigateCommand(HistoryContainer historyContainer, PythonShellDocument document, Direction direction)
        {
            _historyContainer = historyContainer;
            _document = document;
            _direction = direction;
        }

        public void Execute(object parameter)
        {
            // The lookup uses the current text, so each press starts from whatever the last press
            // placed in CodeText.
            var seq = _historyContainer.GetSequence(_document.CodeText);
            if (_direction == Direction.Next) _document.CodeText = seq.Next;
            else _document.CodeText = seq.Prev;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
