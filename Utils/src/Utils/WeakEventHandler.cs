using System;
using System.Reflection;

namespace Utils
{
    /// <summary>
    /// Subscribes a handler without keeping its target alive: the event source then holds only
    /// the wrapper. Once the target has been collected, the next event unsubscribes the wrapper
    /// through the given callback.
    /// </summary>
    public static class WeakEventHandler
    {
        public static EventHandler Wrap(EventHandler handler, Action<EventHandler> unregister)
        {
            // A static handler has no target to hold weakly.
            if (handler.Target == null)
                return handler;

            var target = new WeakReference(handler.Target);
            MethodInfo method = handler.Method;
            EventHandler wrapper = null;
            wrapper = (sender, e) =>
            {
                object alive = target.Target;
                if (alive != null)
                    method.Invoke(alive, new[] { sender, e });
                else if (unregister != null)
                    unregister(wrapper);
            };
            return wrapper;
        }
    }
}
