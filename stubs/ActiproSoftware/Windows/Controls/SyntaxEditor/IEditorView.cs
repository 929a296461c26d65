// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    /// <summary>
    /// A view of an editor's document: its selection, the lines it shows and where they are.
    /// </summary>
    public interface IEditorView
    {
        EditorSelection Selection { get; }

        EditorPositionFinder PositionFinder { get; }

        /// <summary>The first line shown, at its first character.</summary>
        TextPosition FirstVisiblePosition { get; }

        IList<IEditorViewLine> VisibleViewLines { get; }

        FrameworkElement VisualElement { get; }

        /// <summary>A reader of the document's current text, at the caret.</summary>
        ITextSnapshotReader GetReader();

        int PositionToOffset(TextPosition position);

        /// <summary>Turns bounds in the text area into bounds in <see cref="VisualElement"/>.</summary>
        Rect TransformFromTextArea(Rect bounds);

        void CopyToClipboard();

        /// <summary>Raised when the view's margins go, as the editor leaves the visual tree.</summary>
        event RoutedEventHandler MarginsDestroyed;

        /// <summary>Raised when the text area is laid out anew: scrolled, resized or changed.</summary>
        event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout;
    }
}
