/*
 * Holds a link's text, optional icon and active flag, and raises its Click event through the
 * internal OnLinkClick; constructors chain so text alone means active with no icon.
 */
using System;
using System.Drawing;

namespace Components.LinksPopup
{
    public class Link
    {
        public Link(string text) : this(text, true) { }
        public Link(string text, bool active) : this(text, active, null) { }
        public Link(string text, bool active, Image icon)
        {
            Text = text;
            Active = active;
            Icon = icon;
        }

        public event EventHandler Click;

        internal void OnLinkClick()
        {
            // With no subscribers Click is null, so the event is raised only when a handler
            // exists.
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        public string Text { get; protected set; }
        public Image Icon { get; protected set; }
        public bool Active { get; protected set; }
    }
}
