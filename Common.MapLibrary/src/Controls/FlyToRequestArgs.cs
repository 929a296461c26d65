namespace Common.MapLibrary.Controls
{
    using System;

    /// <summary>
    /// A request to move the map: Context is a Point or a location item, and Callback, when given,
    /// runs once the request was handled.
    /// </summary>
    public class FlyToRequestArgs : EventArgs
    {
        #region [  Ctors  ]
        public FlyToRequestArgs(object context, Action callback = null)
        {
            Context = context;
            Callback = callback;
        }
        #endregion

        #region [  Properties  ]
        public object Context { get; private set; }

        public Action Callback { get; private set; }
        #endregion
    }
}
