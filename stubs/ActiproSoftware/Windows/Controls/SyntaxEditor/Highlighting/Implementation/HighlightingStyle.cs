// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation
{
    public class HighlightingStyle : IHighlightingStyle
    {
        public HighlightingStyle(Brush foreground)
        {
            Foreground = foreground;
        }

        public HighlightingStyle(Brush foreground, Brush background)
        {
            Foreground = foreground;
            Background = background;
        }

        public Brush Foreground { get; private set; }

        public Brush Background { get; private set; }
    }
}
