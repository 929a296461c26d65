/*
 * Drop target contract: holds the target element, checks incoming data, gives visual feedback,
 * tracks DragOver points, and receives the data and point in OnDropCompleted.
 */
using System.Windows;

namespace WPFComponents.Utils.DragAndDrop
{
    public interface IDropTargetAdvisor
    {
        UIElement TargetUI
        {
            get;
            set;
        }

        bool ApplyMouseOffset
        {
            get;
        }

        bool IsValidDataObject(IDataObject obj);

        void OnDropCompleted(IDataObject obj, Point dropPoint);

        UIElement GetVisualFeedback(IDataObject obj);

        UIElement GetTopContainer();

        void DragOver(IDataObject obj, Point overPoint);
    }
}
