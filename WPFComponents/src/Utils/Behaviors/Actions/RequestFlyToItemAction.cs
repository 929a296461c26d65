/*
 * A trigger action that hands the Context object of a FlyToRequestArgs, whatever its type, to
 * MapControl.FlyToItemCommand with the associated element as command target, then runs the
 * request's callback. Unlike the point variant, it does not check the Context's type.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Common.MapLibrary.Controls;

namespace WPFComponents.Utils.Behaviors.Actions
{
    public class RequestFlyToItemAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            var flyToItemRequestArgs = parameter as FlyToRequestArgs;
            if (flyToItemRequestArgs!=null)
            {
                var callback = flyToItemRequestArgs.Callback;
                // Any non-null Context is passed on; whether the map can fly to it is left to the
                // command's CanExecute.
                if (flyToItemRequestArgs.Context!=null)
                {
                    if (MapControl.FlyToItemCommand.CanExecute(flyToItemRequestArgs.Context, AssociatedObject))
                    {
                        MapControl.FlyToItemCommand.Execute(flyToItemRequestArgs.Context, AssociatedObject);
                    }    
                }
                else
                {
                    throw new NotSupportedException(String.Format("Context type: {0}", flyToItemRequestArgs.Context.GetType()));
                }

                // The callback runs even when CanExecute returned false, so the caller is notified
                // whether or not the map moved.
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
