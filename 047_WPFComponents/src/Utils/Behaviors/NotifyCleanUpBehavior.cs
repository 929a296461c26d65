/*
 * Calls CleanUp on the attached element when the bound Notifier raises BeforeCleanup. The element
 * must implement ICleanUp, and OnAttached throws otherwise. Setting Notifier subscribes this
 * behavior's handler through WeakEventHandler.Wrap, along with a callback that removes the wrapped
 * handler from the notifier's BeforeCleanup.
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

        static void OnNotifierChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value subscribes nothing; a handler is added each time a non-null
            // notifier is assigned.
            if (e.NewValue != null)
            {
                var thisInstance = (NotifyCleanUpBehavior) d;
                INotifyCleanUp notifier = (INotifyCleanUp) e.NewValue;
                notifier.BeforeCleanup +=
                    WeakEventHandler.Wrap(thisInstance.OnBeforeCleanUp, eh => notifier.BeforeCleanup -= eh);
            }
        }

        protected override void OnAttached()
        {
            if (!(AssociatedObject is ICleanUp))
            {
                throw new InvalidOperationException(
                    "NotifyCleanUpBehavior can only be attached to dependency objects which implement ICleanUp.");
            }
            base.OnAttached();
        }

        /// <summary>
        /// AssociatedObject is read through Dispatcher.Invoke because BeforeCleanup may be raised
        /// off the UI thread, yet CleanUp itself then runs on the raising thread. After detaching,
        /// AssociatedObject is null and nothing is cleaned up.
        /// </summary>
        void OnBeforeCleanUp(object sender, EventArgs e)
        {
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
