// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Collections.Generic;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation
{
    /// <summary>
    /// The application-wide styles of classification types, by the type's key. This stand-in's
    /// editor shows plain text, so the styles are kept for those who read them.
    /// </summary>
    public class AmbientHighlightingStyleRegistry
    {
        private static readonly AmbientHighlightingStyleRegistry _instance = new AmbientHighlightingStyleRegistry();
        private readonly Dictionary<string, IHighlightingStyle> _styles = new Dictionary<string, IHighlightingStyle>();

        private AmbientHighlightingStyleRegistry()
        {
        }

        public static AmbientHighlightingStyleRegistry Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gives the type the style, replacing a style it had.
        /// </summary>
        public void Register(IClassificationType classificationType, IHighlightingStyle style)
        {
            lock (_styles)
            {
                _styles[classificationType.Key] = style;
            }
        }
    }
}
