using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using CommonServiceLocator;

namespace LorroTix.PrismExtensions.TriggerActions
{
    /// <summary>
    /// Shows a window for an interaction request, either modally or modelessly. It passes the
    /// notification as the data context and title, and on close writes DialogResult into a
    /// Confirmation.
    /// </summary>
    public class ShowWindowAction : ShowDialogAction
    {
        /// <summary>
        /// Identifies the <see cref="WindowStyle"/> dependency proeprty.
        /// </summary>
        public static readonly DependencyProperty WindowStyleProperty = DependencyProperty.Register("WindowStyle", typeof(Style), typeof(ShowWindowAction), null, ValidateWindowStyle);

        /// <summary>
        /// Identifies the <see cref="WindowUri"/> dependency property
        /// </summary>
        public static readonly DependencyProperty WindowUriProperty = DependencyProperty.Register("WindowUri", typeof(Uri), typeof(ShowWindowAction), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Provides the ability to describe a window in XAML's content properties.
        /// Populating the <see cref="DataContext"/> with the XAML syntax is the intended way to set this property.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty = FrameworkElement.DataContextProperty.AddOwner(typeof(ShowWindowAction));

        /// <summary>
        /// Sets the window type to be shown by this action. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty = DependencyProperty.Register("WindowType", typeof(Type), typeof(ShowWindowAction), null, ValidateWindowType);

        /// <summary>
        /// Identifies the <see cref="BindDataContextToContent"/> dependency property
        /// </summary>
        public static readonly DependencyProperty BindDataContextToContentProperty = DependencyProperty.Register("BindDataContextToContent", typeof(bool), typeof(ShowWindowAction), new UIPropertyMetadata(BooleanBoxes.FalseBox));

        /// <summary>
        /// These are attached to each window so that the static Closing and Closed handlers can
        /// find the notification and owning action without keeping per-window state on the action.
        /// </summary>
        private static readonly DependencyProperty NotificationProperty = DependencyProperty.RegisterAttached("Notification", typeof(Notification), typeof(ShowWindowAction));
        /// <summary>
        /// Identifies the Action attached dependency property
        /// </summary>
        private static readonly DependencyProperty ActionProperty = DependencyProperty.RegisterAttached("Action", typeof(ShowWindowAction), typeof(ShowWindowAction));

        private Window _window;

        /// <summary>
        /// Gets or sets the window style to apply to the new window.
        /// This is a dependency property.
        /// </summary>
        public Style WindowStyle
        {
            get { return (Style)GetValue(WindowStyleProperty); }
            set { SetValue(WindowStyleProperty, value); }
        }

        /// <summary>
        /// Null is allowed, meaning no style is applied. A style is rejected unless its TargetType
        /// is Window or derives from it.
        /// </summary>
        private static bool ValidateWindowStyle(object value)
        {
            if (value == null)
            {
                return true;
            }

            var style = value as Style;

            if (style == null)
            {
                return false;
            }

            if (!typeof(Window).IsAssignableFrom(style.TargetType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the Uri of the window to show.  Setting this overwrites the <see cref="WindowType"/> property.
        /// This is a dependency property.
        /// </summary>
        public Uri WindowUri
        {
            get { return (Uri)GetValue(WindowUriProperty); }
            set { SetValue(WindowUriProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data context of the window to show.  This only has effect if used in behaviors or triggers on a <see cref="FrameworkElement"/>.
        /// THIS SHOULD NEVER BE SET programmatically as it is used to provide XAML support to ShowWindowAction.  
        /// This is a dependency property.
        /// </summary>
        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the window type to be shown.  Needs to derive from the <see cref="Window"/> class.
        /// Setting this overwrites the <see cref="WindowUri"/> property.
        /// Setting the WindowStyle and WindowStartupLocation properties will be overridden
        /// by this action; please set the size and startup location of the window external 
        /// to this action.
        /// This is a dependency property.
        /// </summary>
        public Type WindowType
        {
            get { return (Type)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        /// <summary>
        /// Only null or types assignable to Window are accepted, so the casts in Invoke cannot fail
        /// for this property.
        /// </summary>
        private static bool ValidateWindowType(object value)
        {
            if (value == null)
            {
                return true;
            }

            if (!(value is Type))
            {
                return false;
            }

            var windowType = (Type)value;

            return typeof(Window).IsAssignableFrom(windowType);
        }

        /// <summary>
        /// Gets or sets a value that indicates wether the <see cref="Notification"/> object is bound to the ViewModel of the window.
        /// This is a dependency property.
        /// </summary>
        public bool BindDataContextToContent
        {
            get { return BooleanBoxes.Unbox(GetValue(BindDataContextToContentProperty)); }
            set { SetValue(BindDataContextToContentProperty, BooleanBoxes.Box(value)); }
        }

        /// <summary>
        /// The window source is chosen in priority order: WindowUri first (only when an Application
        /// exists), then WindowType, and otherwise a plain Window.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            var openingMode = OpeningMode;

            if (openingMode == DialogOpeningMode.ModelessSingleInstance && this._window != null)
            {
                this._window.Activate();
                return;
            }

            var callbackArgs = parameter as InteractionRequestedEventArgs;

            Notification notification = null;
            if (callbackArgs != null)
            {
                notification = callbackArgs.Context;
            }

            Window window = null;
            if (Application.Current != null && WindowUri != null)
            {
                window = (Window)Application.LoadComponent(WindowUri);
            }
            else if (WindowType != null)
            {
                // With DependencyContainer, ServiceLocator.Current must be configured before the
                // action runs.
                if (this.ResolvingMethod == ResolvingMethod.Activator)
                {
                    window = (Window)Activator.CreateInstance(this.WindowType);
                }
                else if (this.ResolvingMethod == ResolvingMethod.DependencyContainer)
                {
                    window = (Window)ServiceLocator.Current.GetInstance(this.WindowType);
                }
                else
                {
                    throw new NotSupportedException(string.Format("The resolving method '{0}' is not supported.", this.ResolvingMethod));
                }
            }
            else
            {
                window = new Window();
            }

            //try to set the appropriate owner
            var owner = this.Owner;
            // An explicit Owner takes precedence. Otherwise the window hosting the associated
            // element becomes the owner.
            if (owner == null)
            {
                owner = Window.GetWindow(AssociatedObject);
            }

            if (owner != null)
            {
                window.Owner = owner;
            }
            else
            {
                // When the element is hosted outside a WPF Window, the native handle of its
                // HwndSource is used as owner, so the new window still stays above the host.
                var hwndSource = PresentationSource.FromDependencyObject(AssociatedObject) as HwndSource;

                if (hwndSource != null)
                {
                    var owner2 = hwndSource.Handle;
                    var wih = new WindowInteropHelper(window);
                    wih.Owner = owner2;
                }
            }

            var style = this.WindowStyle;
            if (style != null)
            {
                var styleValueSource = DependencyPropertyHelper.GetValueSource(window, Window.StyleProperty);

                // The action's style is applied only when the window has no style from a local
                // value, template, or other higher-priority source. Any BaseValueSource below
                // Style counts as unset.
                if (styleValueSource.BaseValueSource < BaseValueSource.Style)
                {
                    window.Style = style;
                }
            }

            // Only a WPF owner gives CenterOwner. A window owned through a native handle is
            // centered on the screen.
            if (owner != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            if (notification != null)
            {
                var dataContextValueSource = DependencyPropertyHelper.GetValueSource(window, FrameworkElement.DataContextProperty);
                // As with the style, a DataContext the window already set itself is never
                // overwritten.
                if (dataContextValueSource.BaseValueSource < BaseValueSource.Style)
                {
                    if (BindDataContextToContent)
                    {
                        // A notification that raises change events is bound, so replacing its
                        // Content later updates the window. Otherwise the current Content is
                        // copied once.
                        if (notification is INotifyPropertyChanged)
                        {
                            var vmBinding = new Binding("Content") { Source = notification };
                            window.SetBinding(FrameworkElement.DataContextProperty, vmBinding);
                        }
                        else
                        {
                            window.DataContext = notification.Content;
                        }
                    }
                    else
                    {
                        window.DataContext = notification;
                    }
                }

                var titleValueSource = DependencyPropertyHelper.GetValueSource(window, Window.TitleProperty);
                if (titleValueSource.BaseValueSource < BaseValueSource.Style)
                {
                    // A null Title leaves the window's own title alone, unless the notification is
                    // bound.
                    if (notification is INotifyPropertyChanged)
                    {
                        var titleBinding = new Binding("Title") { Source = notification };
                        window.SetBinding(Window.TitleProperty, titleBinding);
                    }
                    else if (notification.Title != null)
                    {
                        window.Title = notification.Title;
                    }
                }
            }

            // This must happen before the window can close, because SetConfirmation and the
            // closing handler read it.
            SetNotification(window, notification);

            SetAction(window, this);

            window.Closing += OnWindowClosing;

            // If CanExecute returns false, Invoke returns before showing. The window is never
            // opened and the request callback never runs. Exceptions from the command are
            // swallowed and the window is shown anyway.
            if (ShowingCommand != null)
            {
                try
                {
                    if (!ShowingCommand.CanExecute(window.DataContext))
                    {
                        return;
                    }

                    ShowingCommand.Execute(window.DataContext);
                }
                catch { }
            }

            _isOpen = true;

            if (openingMode == DialogOpeningMode.Modal)
            {
                // ShowDialog blocks until the window closes, so the callback runs after the
                // confirmation has been recorded.
                window.ShowDialog();

                if (callbackArgs != null && callbackArgs.Callback != null)
                {
                    callbackArgs.Callback();
                }
            }
            else
            {
                // For ModelessSingleInstance, the action keeps the window until Closed clears it.
                // In the modeless modes the request callback is never invoked.
                if (openingMode == DialogOpeningMode.ModelessSingleInstance)
                {
                    this._window = window;
                    window.Closed += OnWindowClosed;
                }
                window.Show();
            }
        }

        protected static void OnWindowClosing(object sender, CancelEventArgs e)
        {
            var action = GetAction((Window)sender);

            if (action != null)
            {
                action.OnDialogClosing(sender, e);
            }
        }

        protected static void OnWindowClosed(object sender, EventArgs e)
        {
            var action = GetAction((Window)sender);

            if (action != null)
            {
                action._window = null;
            }
        }

        protected override void SetConfirmation(object dialog)
        {
            var window = dialog as Window;

            if (window == null)
            {
                return;
            }

            // An unset DialogResult, as when the window is closed from the title bar, counts as
            // not confirmed.
            if (GetNotification(window) is Confirmation)
            {
                ((Confirmation)GetNotification(window)).Confirmed = window.DialogResult.GetValueOrDefault();
            }
        }

        static Notification GetNotification(Window window)
        {
            return (Notification)window.GetValue(NotificationProperty);
        }

        static void SetNotification(Window window, Notification notification)
        {
            window.SetValue(NotificationProperty, notification);
        }

        static ShowWindowAction GetAction(Window window)
        {
            return (ShowWindowAction)window.GetValue(ActionProperty);
        }

        static void SetAction(Window window, ShowWindowAction value)
        {
            window.SetValue(ActionProperty, value);
        }
    }
}
