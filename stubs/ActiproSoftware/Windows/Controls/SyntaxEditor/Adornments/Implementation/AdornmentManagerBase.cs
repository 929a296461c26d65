// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Windows;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation
{
    /// <summary>
    /// Base of an object that keeps the adornments of one layer of a view. This stand-in's editor
    /// has no adornment engine: it makes no managers, so none is shown or closed by it.
    /// </summary>
    public abstract class AdornmentManagerBase<T> where T : class
    {
        protected AdornmentManagerBase(T view, AdornmentLayerDefinition layerDefinition, bool isForLanguage)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            AdornmentLayer = new Layer(layerDefinition);
        }

        protected IAdornmentLayer AdornmentLayer { get; private set; }

        /// <summary>
        /// Called when the manager is closed with its view.
        /// </summary>
        protected virtual void OnClosed()
        {
        }

        private sealed class Layer : IAdornmentLayer
        {
            private readonly List<Tuple<UIElement, Point, object, Action<UIElement>>> _adornments =
                new List<Tuple<UIElement, Point, object, Action<UIElement>>>();

            public Layer(AdornmentLayerDefinition definition)
            {
                Definition = definition;
            }

            public AdornmentLayerDefinition Definition { get; private set; }

            public void AddAdornment(UIElement adornment, Point location, object tag, Action<UIElement> removedCallback)
            {
                if (adornment == null)
                    throw new ArgumentNullException("adornment");
                _adornments.Add(Tuple.Create(adornment, location, tag, removedCallback));
            }
        }
    }
}
