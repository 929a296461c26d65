// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// A line as a view shows it: its bounds in the view and its text.
    /// </summary>
    public interface ITextViewLine
    {
        Rect Bounds { get; }

        string Text { get; }
    }

    public interface IEditorViewLine : ITextViewLine
    {
    }

    internal sealed class EditorViewLine : IEditorViewLine
    {
        public EditorViewLine(Rect bounds, string text)
        {
            Bounds = bounds;
            Text = text;
        }

        public Rect Bounds { get; private set; }

        public string Text { get; private set; }
    }
}
