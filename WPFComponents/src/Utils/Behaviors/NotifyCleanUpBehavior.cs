/*
 * Calls CleanUp on the associated element when the bound Notifier raises BeforeCleanup. Changing
 * Notifier removes the previous subscription before subscribing to the new one. The handler is
 * wrapped by WeakEventHandler, which also receives a callback that removes it from BeforeCleanup.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Utils;

namespace WPFComponents.Utils.Behaviors
{
    public class NotifyCleanUpBehavior : Behavior<FrameworkElement>
    {
        #region Dependency Properties

        public static readonly DependencyProperty NotifierProperty =
            DependencyProperty.Register("Notifier", typeof (INotifyCleanUp), typeof (NotifyCleanUpBehavior),
                new UIPropertyMetadata(OnNotifierChanged));


        public INotifyCleanUp Notifier
        {
            get { return (INotifyCleanUp) GetValue(NotifierProperty); }
            set { SetValue(NotifierProperty, value); }
        }

        #endregion

        /// <summary>
        /// Removes the current BeforeCleanup subscription, or is null when no notifier is set; it
        /// holds the wrapped handler so exactly that handler is removed later.
        /// </summary>
        Action _unsubscribeNotifier;

        static void OnNotifierChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thisInstance = (NotifyCleanUpBehavior) d;
            if (thisInstance._unsubscribeNotifier != null)
            {
                thisInstance._unsubscribeNotifier();
                thisInstance._unsubscribeNotifier = null;
            }
            if (e.NewValue != null)
            {
                INotifyCleanUp notifier = (INotifyCleanUp) e.NewValue;
                var handler =
                    WeakEventHandler.Wrap(thisInstance.OnBeforeCleanUp, eh => notifier.BeforeCleanup -= eh);
                notifier.BeforeCleanup += handler;
                thisInstance._unsubscribeNotifier = () => notifier.BeforeCleanup -= handler;
            }
        }

        protected override void OnAttached()
        {
            // Attaching to an element without ICleanUp throws, so misuse fails at attach time
            // instead of at cleanup.
            if (!(AssociatedObject is ICleanUp))
            {
                throw new InvalidOperationException(
                    "NotifyCleanUpBehavior can only be attached to dependency objects which implement ICleanUp.");
            }
            base.OnAttached();
        }

        void OnBeforeCleanUp(object sender, EventArgs e)
        {
            // AssociatedObject is read through Dispatcher.Invoke since BeforeCleanup may be raised
            // off the UI thread; CleanUp then runs on the raising thread, and nothing happens once
            // detached.
            ICleanUp associatedObject = Dispatcher.Invoke(() =>
            {
                return AssociatedObject;
            }) as ICleanUp;
            if (associatedObject != null)
            {
                associatedObject.CleanUp();
            }
        }
    }
}
