// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Margins
{
    public enum EditorViewMarginPlacement
    {
        Left
    }

    /// <summary>
    /// A margin beside a view's text area.
    /// </summary>
    public interface IEditorViewMargin : IKeyedObject, IOrderable
    {
        EditorViewMarginPlacement Placement { get; }

        FrameworkElement VisualElement { get; }
    }

    public interface IEditorViewMarginCollection : IList<IEditorViewMargin>
    {
    }

    /// <summary>
    /// Makes the margins of a view. This stand-in's editor shows no margins, so it asks no
    /// factory.
    /// </summary>
    public interface IEditorViewMarginFactory
    {
        IEditorViewMarginCollection CreateMargins(IEditorView view);
    }
}
