/*
 * Turns an interaction request into a standard WPF message box and writes the user's answer back
 * into the request's context. Invoke picks the kind of box from the context's type and falls back
 * to a plain OK box for any other non-null context. Each variant goes through ShowMessageBoxCore,
 * and the request's callback runs afterwards, once the blocking box has returned.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using LorroTix.PrismExtensions.Interaction;

namespace LorroTix.PrismExtensions.TriggerActions
{
    /// <summary>
    ///  This MessageBoxTrigger action can be used to open a standard WPF message box.
    ///  It can handle three types of <see cref="Notification"/> classes: the <see cref="Confirmation"/> class, the <see cref="Notification"/> class
    ///  and the <see cref="MessageBoxNotification"/> class.
    /// </summary>
    public class ShowMessageBoxAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            var callbackArgs = parameter as InteractionRequestedEventArgs;

            if (callbackArgs != null)
            {
                var callback = callbackArgs.Callback;

                // The order of these type checks decides which box a context gets when it matches
                // more than one of them.
                if (callbackArgs.Context is MessageBoxNotification)
                {
                    this.ShowGeneralMessageBox(callbackArgs);
                }
                else if (callbackArgs.Context is Confirmation)
                {
                    this.ShowYesNoMessageBox(callbackArgs);
                }
                else if (callbackArgs.Context != null)
                {
                    this.ShowOkMessageBox(callbackArgs);
                }

                // The callback runs even when the context was null and no box was shown.
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// Displays a message box that has a single OK button.
        /// </summary>
        protected virtual void ShowOkMessageBox(InteractionRequestedEventArgs args)
        {
            var options = this.GetMessageBoxOptions();

            // Content must be a string or null here, because it is cast rather than converted with
            // ToString.
            this.ShowMessageBoxCore(
                (string)args.Context.Content,
                 args.Context.Title,
                MessageBoxButton.OK,
                MessageBoxImage.None,
                MessageBoxResult.OK,
                options);
        }

        /// <summary>
        /// Displays a Yes/No message box.
        /// </summary>
        protected virtual void ShowYesNoMessageBox(InteractionRequestedEventArgs args)
        {
            var options = this.GetMessageBoxOptions();

            // Any result other than Yes, such as No, sets Confirmed to false.
            var result = this.ShowMessageBoxCore(
                args.Context.Content == null ? string.Empty : args.Context.Content.ToString(),
                args.Context.Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.None,
                options);

            ((Confirmation)args.Context).Confirmed = (result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Displays a configurable message box.
        /// </summary>
        protected virtual void ShowGeneralMessageBox(InteractionRequestedEventArgs args)
        {
            var notification = (MessageBoxNotification)args.Context;

            // Options set on the notification win, and the culture-derived options are used only
            // when they are null.
            var options = notification.Options ?? this.GetMessageBoxOptions();

            // The button the user clicked is stored on the notification for the requester to read.
            notification.Result = ShowMessageBoxCore(
                (string)args.Context.Content,
                args.Context.Title,
                notification.Buttons,
                notification.Image,
                notification.DefaultResult,
                options);
        }
        private MessageBoxResult ShowMessageBoxCore(string messageBoxText, string title, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            // Try to find a window to parent this message box.
            var parentWindow = Window.GetWindow(this.AssociatedObject);

            // Window.GetWindow returns null when AssociatedObject is not inside a window, and the
            // box is then shown without an owner.
            if (parentWindow != null)
            {
                return MessageBox.Show(parentWindow, messageBoxText, title, button, icon, defaultResult, options);
            }

            return MessageBox.Show(messageBoxText, title, button, icon, defaultResult, options);
        }

        protected virtual MessageBoxOptions GetMessageBoxOptions()
        {
            var options = MessageBoxOptions.None;

            // For a right-to-left UI culture, text is right-aligned and read right to left;
            // otherwise the options stay None.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return options;
        }
    }
}
