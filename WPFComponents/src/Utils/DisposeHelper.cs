using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Releases what a disposed view still holds on to: a WindowsFormsHost's place in the WPF tree
    /// and its child control, and the event subscribers of any object, so that neither keeps the
    /// other alive.
    /// </summary>
    public static class DisposeHelper
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Called after the host itself was disposed: takes the host out of its WPF parent, drops
        /// its child control and unhooks the handlers still attached to the host.
        /// </summary>
        public static void DisposeWindowsFormsHost(this WindowsFormsHost host)
        {
            if (host == null)
            {
                return;
            }

            var parent = LogicalTreeHelper.GetParent(host) ?? System.Windows.Media.VisualTreeHelper.GetParent(host);
            var contentControl = parent as ContentControl;
            if (contentControl != null && contentControl.Content == host)
            {
                contentControl.Content = null;
            }
            var panel = parent as Panel;
            if (panel != null)
            {
                panel.Children.Remove(host);
            }
            var decorator = parent as Decorator;
            if (decorator != null && decorator.Child == host)
            {
                decorator.Child = null;
            }

            try
            {
                host.Child = null;
            }
            catch (ObjectDisposedException)
            {
                // A disposed host may refuse the change; its child is released with it then.
            }

            UnhookObject(host);
        }

        /// <summary>
        /// Removes every event subscriber of the object: the delegate fields of its class and base
        /// classes, and the event list of a Windows Forms component.
        /// </summary>
        public static void UnhookObject(object target)
        {
            if (target == null)
            {
                return;
            }

            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(InstanceFields))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly)
                    {
                        field.SetValue(target, null);
                    }
                }
            }

            var component = target as Component;
            if (component != null)
            {
                var eventsProperty = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
                var events = eventsProperty == null ? null : eventsProperty.GetValue(component, null) as EventHandlerList;
                if (events != null)
                {
                    // Disposing the list drops all the handlers it holds.
                    events.Dispose();
                }
            }
        }
    }
}
