// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// Which view of an editor is meant; this stand-in's editor has the one view.
    /// </summary>
    public enum EditorViewPlacement
    {
        Top
    }
}
