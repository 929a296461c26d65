/*
 * A trigger action that takes a FlyToRequestArgs whose Context holds a Point and asks
 * MapControl.FlyToCommand to fly there, with the associated element as command target. It then
 * runs the request's callback.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Common.MapLibrary.Controls;

namespace WPFComponents.Utils.Behaviors.Actions
{
    public class RequestFlyToAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            // A parameter of any other type is ignored without error.
            var flyToRequestArgs = parameter as FlyToRequestArgs;
            if (flyToRequestArgs!=null)
            {
                var callback = flyToRequestArgs.Callback;
                // The as Point? cast yields null for a Context that is not a boxed Point.
                var point = flyToRequestArgs.Context as Point?;
                if (point!=null)
                {
                    if (MapControl.FlyToCommand.CanExecute(point.Value, AssociatedObject))
                    {
                        MapControl.FlyToCommand.Execute(point.Value, AssociatedObject);
                    }    
                }
                else
                {
                    throw new NotSupportedException(String.Format("Context type: {0}", flyToRequestArgs.Context.GetType()));
                }

                // The callback runs whether or not CanExecute allowed the fly, but not after the
                // exception above.
                if (callback != null)
                {
                    callback();
                }
            }

        }
    }
}
