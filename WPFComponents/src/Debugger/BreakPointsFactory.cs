/*
 * Gives the editor a margin collection holding a single breakpoint margin control whenever a view
 * asks for its margins.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins.Implementation;

namespace WPFComponents.Debugger
{
    public class BreakPointsFactory : IEditorViewMarginFactory
    {
        #region IEditorViewMarginFactory Members

        public IEditorViewMarginCollection CreateMargins(IEditorView view)
        {
            IEditorViewMarginCollection margins = new EditorViewMarginCollection();
            // Each call builds a new control bound to the given view.
            margins.Add(new BreakPointControl(view));

            return margins;
        }

        #endregion
    }
}
