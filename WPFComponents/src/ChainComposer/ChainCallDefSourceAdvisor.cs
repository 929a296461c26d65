/*
 * Decides which chain composer elements may be dragged and packages them for a drop target. An
 * element qualifies when its Tag is a ChainComponentDefinition or an IChainComponentViewModel and
 * DragDropManager finds no Button above it. The element itself, not its Tag, travels under the
 * ChainCallDef.Move format. The target advisor reads that format, takes the item from the Tag and
 * dims the element while hovering.
 */
using System.Windows;
using System.Windows.Controls;
using Zalvetor.Physical.Chains.Domain;
using WPFComponents.Utils.DragAndDrop;

namespace WPFComponents.ChainComposer
{
    public class ChainCallDefSourceAdvisor : IDragSourceAdvisor
    {
        /// <summary>
        /// The format name must match the move format name the target advisor checks for.
        /// </summary>
        private static readonly DataFormat _supportedFormat = DataFormats.GetDataFormat("ChainCallDef.Move");

        public UIElement SourceUI { get; set; }

        public DragDropEffects SupportedEffects
        {
            get
            {
                return DragDropEffects.Move;
            }
        }

        public DataObject GetDataObject(UIElement draggedElt)
        {
            return GetData(draggedElt);
        }

        private DataObject GetData(UIElement draggedElt)
        {
            if (draggedElt is FrameworkElement)
            {
                var element = (FrameworkElement)draggedElt;
                // A null Tag, a Tag of any other type, or an element inside a button yields no
                // data, which also makes IsDraggable false.
                if (element.Tag == null || (!(element.Tag is ChainComponentDefinition) && !(element.Tag is IChainComponentViewModel)) || IsButton(element))
                {
                    return null;
                }

                return new DataObject(_supportedFormat.Name, element);
            }
            return null;
        }

        public void FinishDrag(UIElement draggedElt, DragDropEffects finalEffects)
        {
            // The target lowers the source's opacity to 0.5 whenever it reads the data; a drag
            // that ends with no effect restores full opacity here.
            if (finalEffects == DragDropEffects.None)
            {
                draggedElt.Opacity = 1.0;
            }
        }

        public bool IsDraggable(UIElement dragElt)
        {
            return GetData(dragElt) != null;
        }

        /// <summary>
        /// Prefers the nearest Window above SourceUI, falls back to the nearest UserControl, and
        /// returns null if neither exists.
        /// </summary>
        public UIElement GetTopContainer()
        {
            UIElement parent = DragDropManager.GetParent<Window>(SourceUI);
            if (parent == null)
            {
                parent = DragDropManager.GetParent<UserControl>(SourceUI);
            }
            return parent;
        }

        public bool IsButton(UIElement element)
        {
            return DragDropManager.GetParent<Button>(element) != null;
        }
    }
}
