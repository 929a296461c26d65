/*
 * Adds behavior to stock WPF controls through attached properties: clamping and direction tracking
 * for selector indexes, select-all on keyboard focus for text boxes, and drag-to-pan for scroll
 * viewers. The static constructor sets up type-wide hooks. These are a SelectedIndex coercion for
 * TabControl, DataGrid and ListBox, and a keyboard-focus class handler for TextBoxBase. Each hook
 * reads the attached flags on the instance to decide whether to act. Panning keeps per-viewer
 * state, the last pointer position and the panning flag, in attached properties, so the same
 * static mouse handlers serve any number of ScrollViewers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace LorroTix.WpfComponents.Services
{
    public static class ControlsService
    {
        #region EnsureSelection

        /// <summary>
        /// When true on a TabControl, DataGrid or ListBox with at least one item, SelectedIndex is
        /// coerced to be at least 0, so the control never sits with no selection.
        /// </summary>
        public static readonly DependencyProperty EnsureSelectionProperty = DependencyProperty.RegisterAttached(
            "EnsureSelection", typeof(bool), typeof(ControlsService),
            new UIPropertyMetadata(BooleanBoxes.FalseBox, OnEnsureSelectionChanged));

        /// <summary>
        /// Runs before the first use of any member of this class, so the overrides and the class
        /// handler exist only once some code has touched ControlsService, for example by setting
        /// one of its attached properties. WPF accepts one metadata override per property and owner
        /// type, so these three types cannot get another SelectedIndex override elsewhere.
        /// </summary>
        static ControlsService()
        {
            // The override adds CoerceSelectorSelectedIndex to every instance of these types, not
            // only those with EnsureSelection set, so direction tracking runs for all of them.
            Selector.SelectedIndexProperty.OverrideMetadata(typeof(TabControl),
                new FrameworkPropertyMetadata(null, CoerceSelectorSelectedIndex));
            Selector.SelectedIndexProperty.OverrideMetadata(typeof(DataGrid),
                new FrameworkPropertyMetadata(null, CoerceSelectorSelectedIndex));
            Selector.SelectedIndexProperty.OverrideMetadata(typeof(ListBox),
                new FrameworkPropertyMetadata(null, CoerceSelectorSelectedIndex));

            // A class handler sees keyboard focus arriving at any TextBoxBase in the application;
            // the attached flag is checked per instance inside the handler.
            EventManager.RegisterClassHandler(typeof(TextBoxBase), UIElement.GotKeyboardFocusEvent,
                new RoutedEventHandler(OnControlGotKeyboardFocus));
        }

        /// <summary>
        /// Runs on every SelectedIndex change of the three overridden types and whenever
        /// CoerceValue is called. Example with three items, EnsureSelection on and current index 2:
        /// value -1 records Backward and returns 0; value 1 records Backward and returns 1; value 3
        /// returns UnsetValue without recording a direction.
        /// </summary>
        private static object CoerceSelectorSelectedIndex(DependencyObject d, object value)
        {
            var selector = (Selector)d;
            int newSelectedIndex = (int)value;
            if (newSelectedIndex >= selector.Items.Count)
            {
                // it is possible, that selector index was reformatted in event handler
                return DependencyProperty.UnsetValue;
            }
            // The direction is recorded from the requested index before any clamping, and an equal
            // index counts as Backward. A -1 that is later raised to 0 therefore still counts as
            // Backward.
            SetSelectorIndexMovement(selector,
                selector.SelectedIndex < (int)value
                    ? SelectorIndexMovement.Forward
                    : SelectorIndexMovement.Backward);
            // With no items nothing is clamped, so an empty control keeps -1.
            if (selector.Items.Count > 0 && GetEnsureSelection(selector))
            {
                if (selector.Items.Count == 0)
                    return -1;
                // Raises -1 (no selection) to 0, the first item; non-negative values pass
                // unchanged.
                return System.Math.Max(newSelectedIndex, 0);
            }
            else
            {
                // Without EnsureSelection the requested index is kept as is.
                return value;
            }
        }

        [AttachedPropertyBrowsableForType(typeof(Selector))]
        public static bool GetEnsureSelection(Selector obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(EnsureSelectionProperty));
        }

        [AttachedPropertyBrowsableForType(typeof(Selector))]
        public static void SetEnsureSelection(Selector obj, bool value)
        {
            obj.SetValue(EnsureSelectionProperty, BooleanBoxes.Box(value));
        }

        /// <summary>
        /// Only turning the flag on re-runs coercion, so an initialized selector showing -1 moves
        /// to the first item at once. Before initialization, or when the flag is turned off,
        /// nothing is re-coerced and the current index stays.
        /// </summary>
        private static void OnEnsureSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Selector && ((Selector)d).IsInitialized && (bool)e.NewValue)
                d.CoerceValue(Selector.SelectedIndexProperty);
        }

        #endregion EnsureSelection

        #region SelectorIndexMovement

        /// <summary>
        /// Holds the direction of the last SelectedIndex request seen by the coercion callback, and
        /// is Forward until the first change. The callback writes it only for the three overridden
        /// selector types.
        /// </summary>
        public static readonly DependencyProperty SelectorIndexMovementProperty = DependencyProperty.RegisterAttached(
            "SelectorIndexMovement", typeof(SelectorIndexMovement), typeof(ControlsService),
            new PropertyMetadata(SelectorIndexMovement.Forward));

        [AttachedPropertyBrowsableForType(typeof(Selector))]
        public static SelectorIndexMovement GetSelectorIndexMovement(Selector obj)
        {
            return (SelectorIndexMovement)obj.GetValue(SelectorIndexMovementProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Selector))]
        public static void SetSelectorIndexMovement(Selector obj, SelectorIndexMovement value)
        {
            obj.SetValue(SelectorIndexMovementProperty, value);
        }

        #endregion SelectorIndexMovement

        #region SelectAllOnKeyboardFocus

        /// <summary>
        /// Read per instance by OnControlGotKeyboardFocus. It has no change callback, so toggling
        /// it takes effect on the next focus.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnKeyboardFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnKeyboardFocus", typeof(bool), typeof(ControlsService),
                new UIPropertyMetadata(BooleanBoxes.FalseBox));

        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static bool GetSelectAllOnKeyboardFocus(TextBoxBase obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(SelectAllOnKeyboardFocusProperty));
        }

        [AttachedPropertyBrowsableForType(typeof(TextBoxBase))]
        public static void SetSelectAllOnKeyboardFocus(TextBoxBase obj, bool value)
        {
            obj.SetValue(SelectAllOnKeyboardFocusProperty, BooleanBoxes.Box(value));
        }

        /// <summary>
        /// Also serves as the Loaded handler. There e.Source is the text box itself, so the same
        /// flag check and select-all run once the control has loaded.
        /// </summary>
        private static void OnControlGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            if (e.Source is TextBoxBase && 
                GetSelectAllOnKeyboardFocus((TextBoxBase) e.Source))
            {
                var textBox = (TextBoxBase) e.Source;
                if (textBox.IsLoaded)
                {
                    ((TextBoxBase)e.Source).SelectAll();
                }
                else
                {
                    // Select-all is deferred until the control is loaded: the handler is
                    // re-entered from Loaded, and the IsLoaded branch then selects all.
                    textBox.Loaded += OnControlGotKeyboardFocus;
                }
            }
        }

        #endregion SelectAllOnKeyboardFocus

        /// <summary>
        /// When true on a ScrollViewer, dragging with the left button scrolls the content; setting
        /// it on any other element is ignored.
        /// </summary>
        public static readonly DependencyProperty PanUsingMouseProperty =
            DependencyProperty.RegisterAttached("PanUsingMouse", typeof (bool), typeof (ControlsService),
                new UIPropertyMetadata(BooleanBoxes.FalseBox, OnMousePanningModeChanged));

        /// <summary>
        /// Pointer position, relative to the viewer, at the previous drag step; null when no drag
        /// is in progress.
        /// </summary>
        private static readonly DependencyProperty LastMousePositionProperty =
            DependencyProperty.RegisterAttached(
                "LastMousePosition", typeof (Point?), typeof (ControlsService),
                new UIPropertyMetadata(null));

        /// <summary>
        /// The key is private, so only this class can set IsMousePanning; outside code reads it
        /// through IsMousePanningProperty.
        /// </summary>
        private static DependencyPropertyKey IsMousePanningPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "IsMousePanning", typeof (bool), typeof (ControlsService),
            new UIPropertyMetadata(BooleanBoxes.FalseBox));

        public static readonly DependencyProperty IsMousePanningProperty =
            IsMousePanningPropertyKey.DependencyProperty;

        #region PanUsingMouse

        [AttachedPropertyBrowsableForType(typeof (ScrollViewer))]
        public static bool GetPanUsingMouse(ScrollViewer obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(PanUsingMouseProperty));
        }

        [AttachedPropertyBrowsableForType(typeof (ScrollViewer))]
        public static void SetPanUsingMouse(ScrollViewer obj, bool value)
        {
            obj.SetValue(PanUsingMouseProperty, BooleanBoxes.Box(value));
        }

        private static void OnMousePanningModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null) return;
            if ((bool) e.NewValue)
            {
                // The trailing true makes the down handler run even when a child element has
                // already marked the click handled, so a drag can start over controls inside the
                // viewer.
                scrollViewer.AddHandler(UIElement.MouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(OnScrollViewerMouseDown), true);
                scrollViewer.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnScrollViewerMouseMove));
                scrollViewer.AddHandler(UIElement.MouseLeftButtonUpEvent,
                            new MouseButtonEventHandler(OnScrollViewerMouseUp));
            }
            else
            {
                // New delegates for the same static methods compare equal to the ones added
                // earlier, so these calls detach them.
                scrollViewer.RemoveHandler(UIElement.MouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(OnScrollViewerMouseDown));
                scrollViewer.RemoveHandler(UIElement.MouseMoveEvent,
                    new MouseEventHandler(OnScrollViewerMouseMove));
                scrollViewer.RemoveHandler(UIElement.MouseLeftButtonUpEvent,
                    new MouseButtonEventHandler(OnScrollViewerMouseUp));
            }
        }

        private static void OnScrollViewerMouseDown(object sender, MouseButtonEventArgs e)
        {
            var scrollViewer = (ScrollViewer) sender;
            var point = e.GetPosition(scrollViewer);
            // Presses outside the viewport area, to its right or below it, do not start a drag.
            if (point.X > scrollViewer.ViewportWidth || point.Y >= scrollViewer.ViewportHeight)
                return;
            scrollViewer.SetValue(LastMousePositionProperty, point);
            // Capturing the mouse keeps move and up events coming to the viewer even when the
            // pointer leaves it.
            scrollViewer.CaptureMouse();
            scrollViewer.SetValue(IsMousePanningPropertyKey, BooleanBoxes.TrueBox);
        }

        private static void OnScrollViewerMouseMove(object sender, MouseEventArgs e)
        {
            // Moves with the button released are ignored, and so are moves while the viewer does
            // not hold capture.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var scrollViewer = (ScrollViewer) sender;
                if (!scrollViewer.IsMouseCaptured)
                    return;
                var lastMousePosition = (Point?) scrollViewer.GetValue(LastMousePositionProperty);
                var newMousePositionPoint = e.GetPosition(scrollViewer);
                // Without a recorded previous position there is nothing to measure the step from.
                if (!lastMousePosition.HasValue)
                    return;
                // Storing the new position first makes each step measure only the movement since
                // the previous event.
                scrollViewer.SetValue(LastMousePositionProperty, newMousePositionPoint);
                var dX = newMousePositionPoint.X - lastMousePosition.Value.X;
                var dY = newMousePositionPoint.Y - lastMousePosition.Value.Y;
                if (dX == 0 && dY == 0)
                    return;
                // Offsets move opposite to the drag so the content follows the pointer. For
                // example, dragging from (50,50) to (60,54) lowers HorizontalOffset by 10 and
                // VerticalOffset by 4.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - dX);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - dY);
            }
        }

        private static void OnScrollViewerMouseUp(object sender, MouseButtonEventArgs e)
        {
            var scrollViewer = (ScrollViewer) sender;

            var clickPoint = e.GetPosition(scrollViewer);

            // Ends the drag: the cleared position stops later moves, and capture and the panning
            // flag are reset. This runs on any left-button release reaching the viewer, even when
            // no drag took place.
            scrollViewer.SetValue(LastMousePositionProperty, null);
            scrollViewer.ReleaseMouseCapture();
            scrollViewer.SetValue(IsMousePanningPropertyKey, BooleanBoxes.FalseBox);
        }

        [AttachedPropertyBrowsableForType(typeof (ScrollViewer))]
        public static bool GetIsMousePanning(DependencyObject obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(IsMousePanningProperty));
        }

        #endregion PanUsingMouse
    }
}
