/*
 * Controls whether mouse events on an element reach handlers further along their route, through
 * attached flags. Each flag's change callback adds or removes one shared static handler on the
 * element. The unblock handlers clear Handled so later handlers see the event as unhandled again,
 * and the block handler sets Handled so later ordinary handlers skip it.
 */
using System.Windows;

namespace LorroTix.WpfComponents.Services
{
    public static class UIElementServices
    {
        /// <summary>
        /// When true, wheel events passing through the element are marked unhandled again, so
        /// ancestors' normal handlers still receive a wheel that a child consumed.
        /// </summary>
        public static readonly DependencyProperty UnblockMouseWheelEventProperty =
            DependencyProperty.RegisterAttached(
                "UnblockMouseWheelEvent", typeof(bool), typeof(UIElementServices),
                new UIPropertyMetadata(BooleanBoxes.FalseBox, OnUnblockMouseWheelEventChanged));

        /// <summary>
        /// Does the same as the wheel flag, for left-button presses.
        /// </summary>
        public static readonly DependencyProperty UnblockMouseLeftButtonDownEventProperty =
            DependencyProperty.RegisterAttached(
                "UnblockMouseLeftButtonDownEvent", typeof(bool), typeof(UIElementServices),
                new UIPropertyMetadata(BooleanBoxes.FalseBox, OnUnblockMouseLeftButtonDownEventChanged));

        /// <summary>
        /// When true, left-button presses reaching the element are marked handled, so handlers
        /// further along the route that do not ask for handled events skip them.
        /// </summary>
        public static readonly DependencyProperty BlockMouseLeftButtonDownEventProperty =
            DependencyProperty.RegisterAttached(
                "BlockMouseLeftButtonDownEvent", typeof(bool), typeof(UIElementServices),
                new UIPropertyMetadata(BooleanBoxes.FalseBox, OnBlockMouseLeftButtonDownEventChanged));

        #region UnblockMouseWheelEvent

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static bool GetUnblockMouseWheelEvent(UIElement obj)
        {
            return (bool)obj.GetValue(UnblockMouseWheelEventProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetUnblockMouseWheelEvent(UIElement obj, bool value)
        {
            obj.SetValue(UnblockMouseWheelEventProperty, value);
        }

        /// <summary>
        /// The cast requires a UIElement, so setting the flag on any other object throws
        /// InvalidCastException. The callback runs only when the value actually changes, so setting
        /// true again does not add a second handler.
        /// </summary>
        private static void OnUnblockMouseWheelEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                // The trailing true registers the handler for handled events too; without it the
                // handler would never see the events it is meant to reopen.
                element.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(UnblockRoutedEvent), true);
            }
            else
            {
                element.RemoveHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(UnblockRoutedEvent));
            }
        }

        #endregion UnblockMouseWheelEvent

        #region UnblockMouseLeftButtonDownEvent

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static bool GetUnblockMouseLeftButtonDownEvent(UIElement obj)
        {
            return (bool)obj.GetValue(UnblockMouseLeftButtonDownEventProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetUnblockMouseLeftButtonDownEvent(UIElement obj, bool value)
        {
            obj.SetValue(UnblockMouseLeftButtonDownEventProperty, value);
        }

        private static void OnUnblockMouseLeftButtonDownEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                element.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(UnblockRoutedEvent), true);
            }
            else
            {
                element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(UnblockRoutedEvent));
            }
        }

        #endregion UnblockMouseLeftButtonDownEvent

        #region BlockMouseLeftButtonDownEvent

        /// <summary>
        /// These accessors take any DependencyObject, but OnBlockMouseLeftButtonDownEventChanged
        /// casts to UIElement, so only a UIElement can carry the flag without an exception.
        /// </summary>
        public static bool GetBlockMouseLeftButtonDownEvent(DependencyObject obj)
        {
            return (bool)obj.GetValue(BlockMouseLeftButtonDownEventProperty);
        }

        public static void SetBlockMouseLeftButtonDownEvent(DependencyObject obj, bool value)
        {
            obj.SetValue(BlockMouseLeftButtonDownEventProperty, value);
        }

        private static void OnBlockMouseLeftButtonDownEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            if ((bool)e.NewValue)
            {
                // Registered without handledEventsToo, so it runs only for presses that are still
                // unhandled at this element.
                element.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(BlockRoutedEvent));
            }
            else
            {
                element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(BlockRoutedEvent));
            }
        }

        #endregion BlockMouseLeftButtonDownEvent

        private static void BlockRoutedEvent(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Shared by both unblock flags. It only clears Handled, so a handler later on the route
        /// may still mark the event handled again.
        /// </summary>
        private static void UnblockRoutedEvent(object sender, RoutedEventArgs e)
        {
            e.Handled = false;
        }
    }
}
