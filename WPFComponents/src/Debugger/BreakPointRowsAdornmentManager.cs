/*
 * Paints full-width row bands in an editor view to mark breakpoint lines. It listens to the static
 * event that the breakpoint margin raises for each visible line while it draws. For lines of its
 * own view, it adds a dark red rectangle where a breakpoint exists and a white one otherwise. The
 * subscription is made in the constructor and removed when the manager closes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;

namespace WPFComponents.Debugger
{
    public class BreakPointRowsAdornmentManager : AdornmentManagerBase<IEditorView>
    {
        private IEditorView _view;

        /// <summary>
        /// The adornment layer is ordered before the editor's text background layer.
        /// </summary>
        private static AdornmentLayerDefinition layerDefinition = new AdornmentLayerDefinition("BreakpointRows",
                                                                                               new[]
                                                                                               {
                                                                                                   new Ordering(
                                                                                                       AdornmentLayerDefinitions
                                                                                                           .TextBackground
                                                                                                           .Key,
                                                                                                       OrderPlacement
                                                                                                           .Before)
                                                                                               });

        public BreakPointRowsAdornmentManager(IEditorView view) : base(view, layerDefinition, false)
        {
            _view = view;
            BreakPointControl.OnBreakPointEvent += BreakPointAdded;
        }

        private void BreakPointAdded(IEditorView view, IEditorViewLine viewLine, bool added)
        {
            SolidColorBrush brush;
            if (added)
                brush = new SolidColorBrush(Color.FromRgb(128, 0, 0));
            else
                brush = new SolidColorBrush(Color.FromRgb(255, 255, 255));

            // The static event fires for the lines of every editor view that has a breakpoint
            // margin, so lines belonging to other views are ignored.
            if (view == _view)
                AddAdornment(viewLine, brush);
        }

        private void AddAdornment(ITextViewLine viewLine, SolidColorBrush brush)
        {
            // Freezing makes the brush read-only, which lets WPF share it cheaply while rendering.
            brush.Freeze();
            // The very large width makes the band run across the whole row no matter how far the
            // view is scrolled or how wide it is.
            var rect = new Rectangle
            {
                Width = 1000000,
                Height = viewLine.Bounds.Height,
                Fill = brush
            };

            // The band is placed at the line's top edge and tied to that view line.
            AdornmentLayer.AddAdornment(rect, new Point(0, viewLine.Bounds.Top), viewLine, null);
        }

        /// <summary>
        /// A static event holds a reference to its handler, so without this unsubscribe the closed
        /// manager would stay alive and keep receiving breakpoint events.
        /// </summary>
        protected override void OnClosed()
        {
            BreakPointControl.OnBreakPointEvent -= BreakPointAdded;
        }
    }
}
