/*
 * Acts as the drag source for chain elements: a dragged element's Tag, either a chain element or a
 * device, becomes a ChainCallDef. That ChainCallDef is packed into a DataObject under the
 * "ChainCallDef" format and offered only as a copy. IsDraggable uses the same Tag lookup, so an
 * element can be dragged exactly when a call definition can be built for it. GetTopContainer
 * climbs the visual tree from SourceUI, which must be set first, to its nearest UserControl
 * ancestor.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Logic.Chains;
using WPFComponents.Utils.DragAndDrop;

namespace WPFComponents.ChainComposer
{
    public class ChainElementSourceAdvisor : IDragSourceAdvisor
    {
        public UIElement SourceUI
        {
            get;
            set;
        }

        public DragDropEffects SupportedEffects
        {
            get
            {
                // For now, only support drag as copy
                return DragDropEffects.Copy;
            }
        }

        public DataObject GetDataObject(UIElement draggedElt)
        {
            ChainCallDef chainCallDef = GetCallDef(draggedElt);

            // Drop targets must query the same format name to read the ChainCallDef back.
            return new DataObject(_supportedFormat.Name, chainCallDef);
        }

        public void FinishDrag(UIElement draggedElt, DragDropEffects finalEffects)
        {
            
        }

        /// <summary>
        /// Gets whether or not the given UI element is draggable.
        /// </summary>
        /// <param name="dragElt">The element to check.</param>
        /// <returns>True if the given element is draggable; otherwise, false.</returns>
        public bool IsDraggable(UIElement dragElt)
        {
            return GetCallDef(dragElt) != null;
        }

        /// <summary>
        /// Gets the top level container that should be used when calculating offsets,
        /// scrolling, etc..
        /// </summary>
        public UIElement GetTopContainer()
        {
            // The search begins at SourceUI's parent, so SourceUI itself is never returned; null
            // comes back when there is no UserControl ancestor or its Content is not a UIElement.
            UserControl ucParent = GetParent<UserControl>(SourceUI);
            if (ucParent == null)
            {
                return null;
            }
            return ucParent.Content as UIElement;
        }

        private ChainCallDef GetCallDef(UIElement dragElt)
        {
            if (dragElt is FrameworkElement)
            {
                object tag = ((FrameworkElement)dragElt).Tag;
                if (tag == null)
                {
                    return null;
                }
                IChainElement chainElement = null;
                if (tag is IChainElement)
                {
                    chainElement = (IChainElement)tag;
                }
                // This is checked after IChainElement, so a tag that is both uses the device's
                // first chain. A device with no chains yields null and cannot be dragged.
                if (tag is Device)
                {
                    Device device = (Device)tag;
                    chainElement = device.Chains.FirstOrDefault();
                }
                if (chainElement != null)
                {
                    return new ChainCallDef(chainElement);
                }
            }
            return null;
        }
        private static DataFormat _supportedFormat = DataFormats.GetDataFormat("ChainCallDef");

        private static T GetParent<T>(UIElement child) where T : UIElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
