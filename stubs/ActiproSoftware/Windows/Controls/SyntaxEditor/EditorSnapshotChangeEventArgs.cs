// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// Raised before a document change is made; setting Cancel drops the change.
    /// </summary>
    public class EditorSnapshotChangingEventArgs : EventArgs
    {
        public EditorSnapshotChangingEventArgs(ITextChange textChange)
        {
            TextChange = textChange;
        }

        public ITextChange TextChange { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Raised after a document change: the change, the range of the new text that it wrote, and
    /// the text typed when the change was typing.
    /// </summary>
    public class EditorSnapshotChangedEventArgs : EventArgs
    {
        public EditorSnapshotChangedEventArgs(ITextChange textChange, TextSnapshotRange changedSnapshotRange, string typedText)
        {
            TextChange = textChange;
            ChangedSnapshotRange = changedSnapshotRange;
            TypedText = typedText;
        }

        public ITextChange TextChange { get; private set; }

        public TextSnapshotRange ChangedSnapshotRange { get; private set; }

        public string TypedText { get; private set; }
    }
}
