/*
 * Trigger action that shows the detailed message box for notifications that carry details, and
 * otherwise falls back to the plain message-box action. On the detailed path the result is written
 * into the notification's Result before the request's callback runs.
 */
using System.Windows;
using LorroTix.PrismExtensions.TriggerActions;
using LorroTix.UI.Dialogs;
using LorroTix.UI.Prism.Interaction;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace LorroTix.UI.Prism.TriggerActions
{
    public class ShowDetailedMessageBoxAction : ShowMessageBoxAction
    {
        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;
            // Parameters that are not interaction-request args are ignored.
            if (args != null)
            {
                var callback = args.Callback;

                var config = args.Context as DetailedMessageBoxNotification;
                // A null or empty Details, or a context that is not a detailed notification, goes
                // to the base action; the callback is invoked here only on the detailed path.
                if (config != null && !string.IsNullOrEmpty(config.Details))
                {
                    ShowDetailedMessageBox(args);
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    base.Invoke(args);
                }
            }
        }

        protected virtual void ShowDetailedMessageBox(InteractionRequestedEventArgs args)
        {
            var config = (DetailedMessageBoxNotification) args.Context;
            // Owner lookup order: the containing Window, then the HwndSource handle when the
            // element is hosted outside a WPF Window, then no owner.
            var owner = Window.GetWindow(this.AssociatedObject);

            if (owner != null)
            {
                config.Result = DetailedMessageBox.Show(owner, (string)args.Context.Content, config.Details, args.Context.Title, config.DetailsExpanded, config.Image, config.Buttons);
            }
            else
            {
                var handleOwner = PresentationSource.FromDependencyObject(this.AssociatedObject) as System.Windows.Interop.HwndSource;
                if (handleOwner != null)
                {
                    config.Result = DetailedMessageBox.Show(handleOwner.Handle, (string)args.Context.Content, config.Details, args.Context.Title, config.DetailsExpanded, config.Image, config.Buttons);
                }
                else
                    config.Result = DetailedMessageBox.Show(null, (string)args.Context.Content, config.Details, args.Context.Title, config.DetailsExpanded, config.Image, config.Buttons);
            }
        }

    }
}
