// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments
{
    /// <summary>
    /// Names a layer of adornments and where it goes among the other layers.
    /// </summary>
    public class AdornmentLayerDefinition : IKeyedObject, IOrderable
    {
        public AdornmentLayerDefinition(string key, IEnumerable<Ordering> orderings)
        {
            Key = key;
            Orderings = orderings ?? new Ordering[0];
        }

        public string Key { get; private set; }

        public IEnumerable<Ordering> Orderings { get; private set; }
    }

    /// <summary>
    /// The layers every view has.
    /// </summary>
    public static class AdornmentLayerDefinitions
    {
        public static readonly AdornmentLayerDefinition TextBackground = new AdornmentLayerDefinition("TextBackground", null);
    }

    /// <summary>
    /// A layer of elements drawn over or under a view's text.
    /// </summary>
    public interface IAdornmentLayer
    {
        /// <param name="adornment">The element to show.</param>
        /// <param name="location">Where it goes in the view.</param>
        /// <param name="tag">What the adornment belongs to (a line, a range...).</param>
        /// <param name="removedCallback">Called when the adornment is taken away, or null.</param>
        void AddAdornment(UIElement adornment, Point location, object tag, Action<UIElement> removedCallback);
    }
}
