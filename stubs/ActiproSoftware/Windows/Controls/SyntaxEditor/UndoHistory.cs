// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Collections.Generic;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// The changes made to a document since the history was last cleared.
    /// </summary>
    public class UndoHistory
    {
        private readonly List<ITextChange> _changes = new List<ITextChange>();

        internal void Record(ITextChange change)
        {
            _changes.Add(change);
        }

        public void Clear()
        {
            _changes.Clear();
        }
    }
}
