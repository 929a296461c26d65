// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting
{
    /// <summary>
    /// The colours given to a class of text.
    /// </summary>
    public interface IHighlightingStyle
    {
        Brush Foreground { get; }

        Brush Background { get; }
    }
}
