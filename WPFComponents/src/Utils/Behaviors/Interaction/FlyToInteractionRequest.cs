using System;
using Common.MapLibrary.Controls;

namespace WPFComponents.Utils.Behaviors.Interaction
{
    /// <summary>
    /// Asks the view to move its map to an item or a point: Set raises Raised with the request,
    /// which a trigger in the view hands to a fly-to action.
    /// </summary>
    public class FlyToInteractionRequest
    {
        public event EventHandler<FlyToRequestArgs> Raised;

        public void Set(object context, Action callback = null)
        {
            var handler = Raised;
            if (handler != null)
            {
                handler(this, new FlyToRequestArgs(context, callback));
            }
        }
    }
}
