/*
 * Fires its actions on MouseDown only when the middle button is pressed at that moment.
 */
using System;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LorroTix.WpfComponents.Triggers
{
    public class MouseMiddleButtonDownTrigger : EventTrigger
    {
        protected override string GetEventName()
        {
            return "MouseDown";
        }

        protected override void OnEvent(EventArgs eventArgs)
        {
            // The check reads the current button state, so a left press made while the middle
            // button is held also fires the actions.
            var mouseArgs = eventArgs as MouseEventArgs;
            if (mouseArgs != null &&
                mouseArgs.MiddleButton == MouseButtonState.Pressed)
            {
                base.OnEvent(eventArgs);
            }
        }
    }
}
