/*
 * Declares the debugger view model: a breakpoint list, selection-change and close events, and
 * delegates carrying a selection's start and end indexes or a breakpoint's editor view line and
 * whether it was added.
 */
using System;
using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining;
using WPFComponents.Utils;

namespace WPFComponents.Debugger
{
    public delegate void SelectionDelegate(int startIndex, int endIndex);

    public delegate void BreakPointEvent(IEditorView view, IEditorViewLine viewLine, bool added);

    public interface IDebuggerViewModel
    {
        /// <summary>
        /// Gets the break points.
        /// </summary>
        List<int> BreakPoints
        {
            get;
        }

        event SelectionDelegate OnSelectionChanged;

        event Action OnClose;

    }

}
