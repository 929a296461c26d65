using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LorroTix.PrismExtensions.TriggerActions
{
    /// <summary>
    /// Base for trigger actions that show a dialog. It runs the closing command when the dialog
    /// closes and passes the user's confirmation back to the request through SetConfirmation.
    /// </summary>
    public abstract class ShowDialogAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Defaults to Modeless, so the action does not block unless Modal is set explicitly.
        /// </summary>
        public static readonly DependencyProperty OpeningModeProperty = DependencyProperty.Register("OpeningMode", typeof(DialogOpeningMode), typeof(ShowDialogAction), new UIPropertyMetadata(DialogOpeningMode.Modeless));
        /// <summary>
        /// Sets the owner of the window. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register("Owner", typeof(Window), typeof(ShowDialogAction), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        /// <summary>
        /// Sets the method to use to resolve the window type. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ResolvingMethodProperty = DependencyProperty.Register("ResolvingMethod", typeof(ResolvingMethod), typeof(ShowDialogAction), new UIPropertyMetadata(ResolvingMethod.Activator));

        /// <summary>
        /// Identifies the <see cref="ClosingCommand"/> dependency property 
        /// </summary>
        public static readonly DependencyProperty ClosingCommandProperty = DependencyProperty.Register("ClosingCommand", typeof(ICommand), typeof(ShowDialogAction), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Identifies the <see cref="ShowingCommand"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ShowingCommandProperty = DependencyProperty.Register("ShowingCommand", typeof(ICommand), typeof(ShowDialogAction));

        /// <summary>
        /// Set to true just before the window is shown and cleared only when a close is allowed to
        /// go ahead.
        /// </summary>
        protected bool _isOpen;

        /// <summary>
        /// Called only after a close has not been cancelled, so implementations can read the
        /// dialog's final state.
        /// </summary>
        protected abstract void SetConfirmation(object dialog);

        /// <summary>
        /// Gets or sets the way the dialog window should be shown.
        /// This is a dependency property.
        /// </summary>
        public DialogOpeningMode OpeningMode
        {
            get { return (DialogOpeningMode)GetValue(OpeningModeProperty); }
            set { SetValue(OpeningModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the owner of the window
        /// </summary>
        public Window Owner
        {
            get { return (Window)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        /// <summary>
        /// Gets or sets the method to use to resolve the window type.
        /// </summary>
        public ResolvingMethod ResolvingMethod
        {
            get { return (ResolvingMethod)GetValue(ResolvingMethodProperty); }
            set { SetValue(ResolvingMethodProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that will be executed when the dialog is closing.
        /// The command will be executed with the dialog content as its paramter.
        /// </summary>
        public ICommand ClosingCommand
        {
            get { return (ICommand)GetValue(ClosingCommandProperty); }
            set { SetValue(ClosingCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command that will be executed when the window is showing
        /// </summary>
        public ICommand ShowingCommand
        {
            get { return (ICommand)GetValue(ShowingCommandProperty); }
            set { SetValue(ShowingCommandProperty, value); }
        }

        /// <summary>
        /// A command that throws does not block the close: the exception is swallowed and canClose
        /// keeps whatever value it had. If CanExecute threw, that is still true, so the window
        /// closes.
        /// </summary>
        protected void OnDialogClosing(object sender, CancelEventArgs e)
        {
            var canClose = true;

            try
            {
                var parameter = GetClosingCommandParameter(sender);
                if (ClosingCommand != null)
                {
                    canClose = ClosingCommand.CanExecute(parameter);
                }

                // Execute runs only when CanExecute returned true. A null ClosingCommand lets the
                // close go ahead unchanged.
                if (canClose && ClosingCommand != null)
                {
                    ClosingCommand.Execute(parameter);
                }
            }
            catch { }

            // A false CanExecute cancels the close. The window then stays open and no confirmation
            // is recorded.
            e.Cancel = !canClose;

            if (!e.Cancel)
            {
                _isOpen = false;
                SetConfirmation(sender);
            }
        }

        /// <summary>
        /// Override this to pass something other than the dialog itself, such as its content, to
        /// ClosingCommand.
        /// </summary>
        protected virtual object GetClosingCommandParameter(object dialog)
        {
            return dialog;
        }
    }
}
