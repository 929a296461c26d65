/*
 * Fires a Prism-style interaction request on the application's dispatcher thread and passes the
 * caller's context and callback to the Raised handlers.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace LorroTix.PrismExtensions.Interaction
{
    public class ExtendedInteractionRequest<T> : IInteractionRequest where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;
        public void Raise(T context)
        {
            Raise(context, EmptyAction);
        }

        /// <summary>
        /// A no-op callback, so the single-argument Raise never hands a null Action to the event
        /// arguments.
        /// </summary>
        private static void EmptyAction(T value)
        {            
        }

        public void Raise(T context, Action<T> callback)
        {
            // Dispatcher.Invoke blocks until the re-entrant Raise has run on the UI thread; with
            // no Application or dispatcher, the event fires on the calling thread.
            if ((Application.Current != null) && (Application.Current.Dispatcher != null) && (!Application.Current.Dispatcher.CheckAccess()))
            {
                Application.Current.Dispatcher.Invoke(new Action<T,Action<T>>(Raise), context, callback);
                return;
            }

            var handler = this.Raised;
            if (handler != null)
            {
                // The callback receives the same context object, so values a handler writes into
                // it, such as a result, reach the caller.
                handler(this, new InteractionRequestedEventArgs(context, () => callback(context)));
            }
        }
    }
}
