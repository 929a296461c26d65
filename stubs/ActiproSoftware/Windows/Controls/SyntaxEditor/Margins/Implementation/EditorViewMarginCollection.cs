// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Collections.ObjectModel;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Margins.Implementation
{
    public class EditorViewMarginCollection : Collection<IEditorViewMargin>, IEditorViewMarginCollection
    {
    }
}
