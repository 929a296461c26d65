using System;

namespace WPFComponents.Utils.MVVM
{
    /// <summary>
    /// A view model's request to its view, carrying the data the view needs (for instance the item
    /// to edit in a dialog).
    /// </summary>
    public class NotificationEventArgs<TData> : EventArgs
    {
        public TData Data { get; set; }
    }

    /// <summary>
    /// A request carrying data that the view answers by calling Completed with its result; a view
    /// that does not answer (the user cancelled) leaves the request uncompleted.
    /// </summary>
    public class NotificationEventArgs<TData, TResult> : NotificationEventArgs<TData>
    {
        public Action<TResult> Completed { get; set; }
    }

    /// <summary>
    /// A request without data that the view answers by calling Completed (for instance with the
    /// user's answer to a question).
    /// </summary>
    public class IncomingNotificationEventArgs<TResult> : EventArgs
    {
        public Action<TResult> Completed { get; set; }
    }
}
