/*
 * Wraps event handlers so an event source keeps only a weak reference to the subscriber object.
 * Each wrapper splits an instance-method handler into a weak reference to its target and an open
 * delegate that takes the target as its first argument. The source is subscribed to the wrapper's
 * Invoke. When an event arrives after the target has been collected, the wrapper calls an
 * unregister callback once to detach itself. The helpers build the wrapper type by reflection,
 * closed over the handler method's declaring type, and return its Handler. AddWeakPropertyChanged
 * and AddWeakValueChanged also subscribe it and supply a callback that removes it from the same
 * owner.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Office.Chart
{
  internal static class WeakEventHelper
  {
    public static EventHandler<TEventArgs> MakeWeak<TEventArgs>(
        EventHandler<TEventArgs> eventHandler, UnregisterCallback<TEventArgs> unregister)
        where TEventArgs : EventArgs
    {
      // The wrapper is closed over the handler's declaring type, so the open delegate can bind to
      // that type's method. The caller must subscribe the returned delegate, not eventHandler
      // itself.
      var openHandlerType = typeof (WeakEventHandler<,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof (TEventArgs));
      var constructor = openHandlerType.GetConstructor(new[] {typeof (EventHandler<TEventArgs>), typeof(UnregisterCallback<TEventArgs>) });
      IWeakEventHandler<TEventArgs> weakEventHandler = (IWeakEventHandler<TEventArgs>)constructor.Invoke(new object[] { eventHandler, unregister });
      return weakEventHandler.Handler;
    }

    internal static void AddWeakPropertyChanged(INotifyPropertyChanged owner, PropertyChangedEventHandler value)
    {
      var nic = owner;
      // The lambda captures the owner, so a wrapper whose target is gone removes itself from this
      // same owner's PropertyChanged event.
      var del = WeakEventHelper.EventHandlerHelper.MakeWeakPropertyChanged(value, new UnregisterPropertyChangedCallback((PropertyChangedEventHandler v) => { nic.PropertyChanged -= v; }));
      nic.PropertyChanged += del;
    }

    internal static void AddWeakValueChanged(INotifyValueChanged owner, EventHandler value)
    {
      var nic = owner;
      // Same pattern for ValueChanged: the wrapper is subscribed, and the captured owner lets it
      // detach itself later.
      var del = WeakEventHelper.EventHandlerHelper.MakeWeakValueChanged(value, new UnregisterValueChangedCallback((EventHandler v) => { nic.ValueChanged -= v; }));
      nic.ValueChanged += del;
    }

    internal delegate void UnregisterCallback<TEventArgs>(EventHandler<TEventArgs> eventHandler) where TEventArgs : EventArgs;
    internal delegate void UnregisterPropertyChangedCallback(PropertyChangedEventHandler eventHandler);
    internal delegate void UnregisterValueChangedCallback(EventHandler eventHandler);

    private interface IWeakEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
      EventHandler<TEventArgs> Handler { get; }
    }

    /// <summary>
    /// T is the type that declares the wrapped method, and TEventArgs is the event argument type.
    /// </summary>
    internal class WeakEventHandler<T, TEventArgs> : IWeakEventHandler<TEventArgs> where T : class where TEventArgs : EventArgs
    {
      delegate void OpenEventHandler(T @this, object sender, TEventArgs eventArgs);

      private readonly EventHandler<TEventArgs> _handler;
      private readonly OpenEventHandler _openHandler;
      private readonly WeakReference _target;
      private UnregisterCallback<TEventArgs> _unregister;

      public WeakEventHandler(EventHandler<TEventArgs> eventHandler, UnregisterCallback<TEventArgs> unregister)
      {
        // Only the target is held weakly. The method lives on in the open delegate, so the
        // subscriber can be collected while the source still holds _handler.
        _target = new WeakReference(eventHandler.Target);
        // Creating the delegate with a null target makes it open: its first parameter becomes
        // "this", so each call can supply the target currently read from the weak reference.
        _openHandler = (OpenEventHandler)Delegate.CreateDelegate(typeof (OpenEventHandler), null, eventHandler.Method);
        // This same delegate is what callers subscribe and what is later passed to the unregister
        // callback for removal.
        _handler = Invoke;
        _unregister = unregister;
      }

      public EventHandler<TEventArgs> Handler
      {
        get { return _handler; }
      }

      private void Invoke(object sender, TEventArgs eventArgs)
      {
        // A live target gets the call forwarded. Otherwise the first call unregisters the wrapper
        // and clears _unregister, so further events, for example ones already being raised, do
        // nothing.
        var target = (T) _target.Target;
        if (target != null)
        {
          _openHandler(target, sender, eventArgs);
        }
        else if (_unregister != null)
        {
          _unregister(_handler);
          _unregister = null;
        }
      }

      /// <summary>
      /// Lets a wrapper be used directly where an EventHandler&lt;TEventArgs&gt; is expected.
      /// </summary>
      public static implicit operator EventHandler<TEventArgs>(WeakEventHandler<T, TEventArgs> weh)
      {
        return weh._handler;
      }
    }

    internal interface IWeakValueChangedEventHandler
    {
      EventHandler Handler { get; }
    }

    internal static class EventHandlerHelper
    {
      public static EventHandler<TEventArgs> MakeWeak<TEventArgs>(
          EventHandler<TEventArgs> eventHandler, UnregisterCallback<TEventArgs> unregister)
          where TEventArgs : EventArgs
      {
        // Static methods and handlers without a target are rejected. A weak reference to a null
        // target would look dead on every call, so the wrapper would unregister on the first
        // event.
        if (eventHandler == null) throw new ArgumentNullException("eventHandler");
        if (eventHandler.Method.IsStatic || eventHandler.Target == null)
          throw new ArgumentException("Only instance methods are supported.", "eventHandler");

        var openHandlerType = typeof (WeakEventHandler<,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof (TEventArgs));
        var constructor = openHandlerType.GetConstructor(new[] { typeof(EventHandler<TEventArgs>), typeof(UnregisterCallback<TEventArgs>) });
        var weakEventHandler = (IWeakEventHandler<TEventArgs>) constructor.Invoke(new object[] {eventHandler, unregister});
        return weakEventHandler.Handler;
      }

      public static PropertyChangedEventHandler MakeWeakPropertyChanged(
          PropertyChangedEventHandler eventHandler, UnregisterPropertyChangedCallback unregister)
      {
        if (eventHandler == null)
          throw new ArgumentNullException("eventHandler");
        if (eventHandler.Method.IsStatic || eventHandler.Target == null)
          throw new ArgumentException("Only instance methods are supported.", "eventHandler");

        // Only the declaring type varies, because the event argument type is fixed to
        // PropertyChangedEventArgs.
        var openHandlerType = typeof (WeakPropertyChangedEventHandler<>).MakeGenericType(eventHandler.Method.DeclaringType);
        var constructor = openHandlerType.GetConstructor(new[] {typeof(PropertyChangedEventHandler), typeof(UnregisterPropertyChangedCallback) });
        var weakEventHandler = (IWeakPropertyChangedEventHandler) constructor.Invoke(new object[] {eventHandler, unregister});
        return weakEventHandler.Handler;
      }

      public static EventHandler MakeWeakValueChanged(EventHandler eventHandler, UnregisterValueChangedCallback unregister)
      {
        // Builds the wrapper for plain EventHandler events in the same way, closed over the
        // handler's declaring type.
        var openHandlerType = typeof (WeakValueChangedEventHandler<>).MakeGenericType(eventHandler.Method.DeclaringType);
        var constructor = openHandlerType.GetConstructor(new[] { typeof(EventHandler), typeof(UnregisterValueChangedCallback) });
        IWeakValueChangedEventHandler weakEventHandler = (IWeakValueChangedEventHandler)constructor.Invoke(new object[] { eventHandler, unregister });
        return weakEventHandler.Handler;
      }
    }

    private interface IWeakPropertyChangedEventHandler
    {
      PropertyChangedEventHandler Handler { get; }
    }

    /// <summary>
    /// Counterpart of WeakEventHandler for PropertyChangedEventHandler, which is not an
    /// EventHandler&lt;T&gt; and so needs its own delegate shapes.
    /// </summary>
    internal class WeakPropertyChangedEventHandler<T> : IWeakPropertyChangedEventHandler where T : class
    {
      delegate void OpenEventHandler(T @this, object sender, PropertyChangedEventArgs eventArgs);

      private readonly PropertyChangedEventHandler _handler;

      private readonly OpenEventHandler _openHandler;

      private readonly WeakReference _target;
      private UnregisterPropertyChangedCallback _unregister;

      public WeakPropertyChangedEventHandler(PropertyChangedEventHandler eventHandler, UnregisterPropertyChangedCallback unregister)
      {
        _target = new WeakReference(eventHandler.Target);
        // Open delegate over the handler method, so the target is supplied at call time from the
        // weak reference.
        _openHandler = (OpenEventHandler)Delegate.CreateDelegate(typeof (OpenEventHandler), null, eventHandler.Method);
        _handler = Invoke;
        _unregister = unregister;
      }

      public PropertyChangedEventHandler Handler
      {
        get { return _handler; }
      }

      private void Invoke(object sender, PropertyChangedEventArgs eventArgs)
      {
        // Forwards while the target lives. After it is collected, it unregisters once and then
        // ignores events.
        var target = (T) _target.Target;
        if (target != null)
        {
          _openHandler(target, sender, eventArgs);
        }
        else if (_unregister != null)
        {
          _unregister(_handler);
          _unregister = null;
        }
      }

      public static implicit operator PropertyChangedEventHandler(WeakPropertyChangedEventHandler<T> weh)
      {
        return weh._handler;
      }
    }

    /// <summary>
    /// Counterpart for non-generic EventHandler events such as ValueChanged.
    /// </summary>
    internal class WeakValueChangedEventHandler<T> : IWeakValueChangedEventHandler where T : class
    {
      delegate void OpenEventHandler(T @this, object sender, EventArgs eventArgs);

      private readonly EventHandler _handler;
      private readonly OpenEventHandler _openHandler;
      private readonly WeakReference _target;
      private UnregisterValueChangedCallback _unregister;

      public WeakValueChangedEventHandler(EventHandler eventHandler, UnregisterValueChangedCallback unregister)
      {
        _target = new WeakReference(eventHandler.Target);
        // Same open-delegate binding as the other wrappers, with EventArgs as the argument type.
        _openHandler = (OpenEventHandler)Delegate.CreateDelegate(typeof(OpenEventHandler), null, eventHandler.Method);
        _handler = Invoke;
        _unregister = unregister;
      }

      public EventHandler Handler
      {
        get { return _handler; }
      }

      private void Invoke(object sender, EventArgs eventArgs)
      {
        // Forwards to the live target. Once the target is collected, the first call detaches the
        // wrapper and clears the callback so it runs only once.
        var target = (T)_target.Target;
        if (target != null)
        {
          _openHandler(target, sender, eventArgs);
        }
        else if (_unregister != null)
        {
          _unregister(_handler);
          _unregister = null;
        }
      }

      /// <summary>
      /// Lets the wrapper be subscribed wherever a plain EventHandler is expected.
      /// </summary>
      public static implicit operator EventHandler(WeakValueChangedEventHandler<T> weh)
      {
        return weh._handler;
      }
    }
  }
}
