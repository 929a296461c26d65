/*
 * Margin factory for the syntax editor that gives each editor view passed in one margin, a
 * BreakPointControl built for that view.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins.Implementation;

namespace Presentation.Debugger
{
    public class BreakPointsFactory : IEditorViewMarginFactory
    {
        public IEditorViewMarginCollection CreateMargins(IEditorView view)
        {
            IEditorViewMarginCollection margins = new EditorViewMarginCollection();
            margins.Add(new BreakPointControl(view));

            return margins;
        }
    }
}
