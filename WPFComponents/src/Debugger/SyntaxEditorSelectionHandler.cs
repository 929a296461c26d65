/*
 * Attached property that lets a debugger view model drive the text selection of a SyntaxEditor.
 * Setting it on an editor subscribes to the view model's OnSelectionChanged event. Each start and
 * end offset raised there is queued onto the editor's dispatcher, which applies them to the active
 * view's selection.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace WPFComponents.Debugger
{
    public class SyntaxEditorSelectionHandler
    {
        public static readonly DependencyProperty SelectionSetterProperty = DependencyProperty.RegisterAttached("SelectionSetter",
            typeof(IDebuggerViewModel), typeof(SyntaxEditorSelectionHandler), new FrameworkPropertyMetadata(null, OnSelectionSetterRequest));

        public static IDebuggerViewModel GetSelectionSetter(DependencyObject d)
        {
            return (IDebuggerViewModel)d.GetValue(SelectionSetterProperty);
        }

        public static void SetSelectionSetter(DependencyObject d, IDebuggerViewModel value)
        {
            d.SetValue(SelectionSetterProperty, value);
        }

        /// <summary>
        /// Acts only when the target is a SyntaxEditor and the new value is a debugger view model;
        /// other targets and a null value do nothing.
        /// </summary>
        private static void OnSelectionSetterRequest(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var syntaxEditor = d as SyntaxEditor;
            var debuggerViewModel = e.NewValue as IDebuggerViewModel;

            if (syntaxEditor != null && debuggerViewModel != null)
            {
                var viewModel = debuggerViewModel;
                // BeginInvoke queues the update on the editor's UI thread without waiting, so the
                // event may be raised from any thread.
                viewModel.OnSelectionChanged += (startIndex, endIndex) => syntaxEditor.Dispatcher.BeginInvoke(
                    new SetSelectionDelegate(SetSelection), syntaxEditor, startIndex, endIndex);
            }
        }

        private static void SetSelection(SyntaxEditor syntaxEditor, int startIndex, int endIndex)
        {
            syntaxEditor.ActiveView.Selection.StartOffset = startIndex;
            syntaxEditor.ActiveView.Selection.EndOffset = endIndex;
        }

        private delegate void SetSelectionDelegate(SyntaxEditor syntaxEditor, int startIndex, int endIndex);
    }
}
