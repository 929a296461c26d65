// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// Raises <see cref="Raised"/> on the calling thread for each notification; with no handler
    /// nothing is shown and the callback is not run.
    /// </summary>
    public class InteractionRequest<T> : IInteractionRequest where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            Raise(context, c => { });
        }

        /// <summary>
        /// The handler runs the callback, with this same context, once the user is done.
        /// </summary>
        public void Raise(T context, Action<T> callback)
        {
            var handler = Raised;
            if (handler != null)
                handler(this, new InteractionRequestedEventArgs(context, callback == null ? (Action)null : () => callback(context)));
        }
    }
}
