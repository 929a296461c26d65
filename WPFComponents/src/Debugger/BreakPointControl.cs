using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace WPFComponents.Debugger
{
    /// <summary>
    /// Left-hand editor margin that draws a dot on each breakpoint line and toggles breakpoints on
    /// click.
    /// </summary>
    public class BreakPointControl : Control, IEditorViewMargin
    {
        private const string BREAKPOINT = "BreakPoint";

        /// <summary>
        /// Static, so every adornment manager hears redraws from every view and must filter by
        /// view.
        /// </summary>
        public static event BreakPointEvent OnBreakPointEvent;

        private CustomDrawElement _customDrawElement;

        private IEditorView _view;

        /// <summary>
        /// Shared with the debugger view model, not copied, so toggles here change its list
        /// directly. It stays null without such a view model, and then the margin neither draws nor
        /// reacts.
        /// </summary>
        private List<int> _breakPoints;

        public BreakPointControl(IEditorView view)
        {
            _view = view;
            _view.MarginsDestroyed += OnViewMarginsDestroyed;
            _view.TextAreaLayout += OnViewTextAreaLayout;
        }

        #region IEditorViewMargin Members

        /// <summary>
        ///     Gets the placement of the margin relative to other margins on the <see cref="IEditorView" /> .
        /// </summary>
        public EditorViewMarginPlacement Placement
        {
            get { return EditorViewMarginPlacement.Left; }
        }

        /// <summary>
        ///     Gets the <see cref="FrameworkElement" /> used as a visual element.
        /// </summary>
        public FrameworkElement VisualElement
        {
            get { return this; }
        }

        #endregion

        #region IOrderable Members

        /// <summary>
        /// Gets a collection of <see cref="Ordering"/> instances that specify the positioning of the instance relative to <see cref="IOrderable"/> objects of other types.
        /// </summary>
        /// <value>An <see cref="IEnumerable{T}"/> containing the collection of <see cref="Ordering"/> instances that specify the positioning of the instance relative to <see cref="IOrderable"/> objects of other types.</value>
        public IEnumerable<Ordering> Orderings
        {
            get
            {
                // Places this margin between the indicator margin and the line number margin.
                return new Ordering[] 
                {
                    new Ordering("Indicator", OrderPlacement.Before), 
                    new Ordering("Line Number", OrderPlacement.After) 
                };
            }
        }

        #endregion

        #region IKeyedObject Members

        /// <summary>
        /// Gets the unique key that identifies the object.
        /// </summary>
        /// <value>The unique key that identifies the object.</value>
        public string Key
        {
            // Also the template part name looked up in OnApplyTemplate.
            get { return BREAKPOINT; }
        }

        #endregion

        /// <summary>
        /// The event is called when custom draw element is rerendered.
        /// Re-adds breakpoint frames.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void OnCustomDraw(object sender, CustomDrawElementCustomDrawEventArgs e)
        {
            if (_breakPoints != null)
            {
                // Line numbers are counted from the first visible position, one per visible view
                // line. This assumes each view line is a separate document line.
                var lines = _view.VisibleViewLines;
                int currentLine = _view.FirstVisiblePosition.Line;

                foreach (var viewLine in lines)
                {
                    var visibleLine = _view.TransformFromTextArea(viewLine.Bounds);
                    visibleLine = _view.VisualElement.TransformToDescendant(_customDrawElement).TransformBounds(visibleLine);
                    // Empty lines never show a breakpoint, even if their number is in the list.
                    bool exists = _breakPoints.Contains(currentLine) && viewLine.Text.Length > 0;

                    if (!exists)
                        DrawCircle(visibleLine, e, Brushes.Transparent);
                    else
                        DrawCircle(visibleLine, e, Brushes.DarkRed);

                    if(OnBreakPointEvent != null)
                        OnBreakPointEvent(_view, viewLine, exists);

                    currentLine++;
                }
            }
        }

        /// <summary>
        /// Draw circle.
        /// </summary>
        /// <param name="bounds">Circle bounds</param>
        /// <param name="e">The custom draw element</param>
        /// <param name="brush">The color of the fill</param>
        private void DrawCircle(Rect bounds, CustomDrawElementCustomDrawEventArgs e, Brush brush)
        {
            // The circle is centered horizontally in the margin, with a diameter equal to the line
            // height. A 16px line gives radius 8, centered 8 below the top.
            e.DrawingContext.DrawEllipse(brush, null, new Point(_customDrawElement.RenderSize.Width / 2, bounds.Bottom - (bounds.Bottom - bounds.Top) / 2), (bounds.Bottom - bounds.Top) / 2, (bounds.Bottom - bounds.Top) / 2);
        }

        /// <summary>
        /// Called after the <see cref="Control.Template"/> is bound to the element and visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var editorView = _view as EditorView;
            if (editorView != null)
            {
                var debuggerViewModel = editorView.SyntaxEditor.DataContext as IDebuggerViewModel;
                if (debuggerViewModel != null)
                    _breakPoints = debuggerViewModel.BreakPoints;
            }

            // Unhooks the old template part first, so a re-applied template does not double the
            // handlers.
            if (_customDrawElement != null)
            {
                _customDrawElement.CustomDraw -= OnCustomDraw;
                _customDrawElement.MouseLeftButtonDown -= MouseButtonDown;
            }

            _customDrawElement = GetTemplateChild(BREAKPOINT) as CustomDrawElement;
            if (_customDrawElement != null)
            {
                _customDrawElement.CustomDraw += OnCustomDraw;
                _customDrawElement.MouseLeftButtonDown += MouseButtonDown;
            }
        }

        /// <summary>
        /// When update text, rerender margin.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
        {
            // Skipped while hidden, to avoid redrawing a margin no one sees.
            if (_customDrawElement != null && Visibility == Visibility.Visible)
                _customDrawElement.InvalidateVisual();
        }

        /// <summary>
        /// When margin destroy, remove event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewMarginsDestroyed(object sender, RoutedEventArgs e)
        {
            // The view outlives its margins, so handlers are removed here to release this control.
            _view.MarginsDestroyed -= OnViewMarginsDestroyed;
            _view.TextAreaLayout -= OnViewTextAreaLayout;
        }

        private void MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_breakPoints != null)
            {
                var mousePosition = e.GetPosition(_customDrawElement);

                int currentLine = _view.FirstVisiblePosition.Line;

                foreach (var viewLine in _view.VisibleViewLines)
                {
                    var visibleLine = _view.TransformFromTextArea(viewLine.Bounds);
                    visibleLine = _view.VisualElement.TransformToDescendant(_customDrawElement).TransformBounds(visibleLine);
                    // Bounds are inclusive on both ends, so a click on a shared edge toggles both
                    // adjacent lines.
                    if (mousePosition.Y >= visibleLine.Top && mousePosition.Y <= visibleLine.Bottom)
                    {
                        if (_breakPoints.Contains(currentLine))
                            _breakPoints.Remove(currentLine);
                        else
                            _breakPoints.Add(currentLine);
                    }

                    currentLine++;
                }

                if (_customDrawElement != null && Visibility == Visibility.Visible)
                    _customDrawElement.InvalidateVisual();
            }
        }
    }
}
