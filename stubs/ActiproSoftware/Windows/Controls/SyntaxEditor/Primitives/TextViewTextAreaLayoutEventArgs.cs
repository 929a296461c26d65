// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives
{
    /// <summary>
    /// Arguments of <see cref="IEditorView.TextAreaLayout"/>.
    /// </summary>
    public class TextViewTextAreaLayoutEventArgs : EventArgs
    {
    }
}
