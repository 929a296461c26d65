/*
 * Drag source contract: holds the source element, states allowed effects, tests draggability,
 * builds the DataObject, and receives the final effect in FinishDrag.
 */
using System.Windows;

namespace WPFComponents.Utils.DragAndDrop
{
    public interface IDragSourceAdvisor
    {
        UIElement SourceUI
        {
            get;
            set;
        }

        DragDropEffects SupportedEffects
        {
            get;
        }

        DataObject GetDataObject(UIElement draggedElt);

        void FinishDrag(UIElement draggedElt, DragDropEffects finalEffects);

        bool IsDraggable(UIElement dragElt);

        UIElement GetTopContainer();
    }
}
