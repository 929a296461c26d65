/*
 * Handles drops onto a ListBox of chain components and reorders its items in place. TargetUI must
 * be a ListBox whose ItemsSource is an IList<IChainComponentViewModel>. Dropped data is either a
 * dragged element under ChainCallDef.Move, whose Tag is the item, or a view model under
 * ChainCallDef. While dragging, DragOver maps the pointer to a gap index and redraws a single
 * InsertionAdorner there. On drop, the item moves to that gap, every item's PlaceInChain is
 * renumbered, the item is selected and the adorner is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using WPFComponents.Utils.DragAndDrop;

namespace WPFComponents.ChainComposer
{
    public class ChainCallDefTargetAdvisor : IDropTargetAdvisor
    {
        private static readonly DataFormat _supportedFormat = DataFormats.GetDataFormat("ChainCallDef");

        /// <summary>
        /// The adorner currently shown, or null when none is attached.
        /// </summary>
        private InsertionAdorner _adorner;

        public UIElement TargetUI { get; set; }

        public bool ApplyMouseOffset { get; private set; }


        public bool IsValidDataObject(IDataObject obj)
        {
            return GetData(obj) != null;
        }

        public void OnDropCompleted(IDataObject obj, Point dropPoint)
        {
            int newNdx = GetCurrentIndex(dropPoint);
            IChainComponentViewModel dragItem = GetData(obj);
            // This is the one-based old position, so an item not in the list gives 0 and is not
            // treated as sitting before the gap.
            int oldNndx = Collection.IndexOf(dragItem) + 1;
            Collection.Remove(dragItem);
            // Removing an item that sat before the gap shifts the gap left by one. Example: in
            // A,B,C,D, A dropped on the right half of C gives newNdx 3 and oldNndx 1, so A is
            // inserted at 2 of B,C,D, giving B,C,A,D.
            bool wasBeforeGap = oldNndx > 0 && oldNndx <= newNdx;
            int insertNdx = wasBeforeGap ? newNdx - 1 : newNdx;
            // A miss (-1) or a gap, shifted for the removal, at or past the shortened list's end appends the item.
            if (newNdx >= 0 && insertNdx < Collection.Count)
            {
                Collection.Insert(insertNdx, dragItem);
            }
            else
            {
                Collection.Add(dragItem);
            }

            // Positions are rewritten from 0 in list order after every drop.
            int count = 0;
            foreach (var item in Collection)
            {
                item.PlaceInChain = count++;
            }
            ListBox.SelectedItem = dragItem;
            RemoveAdorner();
        }

        public UIElement GetVisualFeedback(IDataObject obj)
        {
            var dragItem = GetData(obj);
            var text = dragItem.Name;

            var label = new Label
            {
                Content = new Run(text),
                Background = Brushes.AliceBlue
            };
            return label;
        }

        public UIElement GetTopContainer()
        {
            return (DragDropManager.GetParent<Window>(TargetUI) ??
                    (ContentControl)DragDropManager.GetParent<UserControl>(TargetUI)).Content as UIElement;
        }

        /// <summary>
        /// Walks up the visual tree starting at the child's parent, not the child itself, and
        /// returns the first ancestor of type T or null.
        /// </summary>
        private static T GetParent<T>(UIElement child) where T : UIElement
        {
            for (DependencyObject v = VisualTreeHelper.GetParent(child); v != null; v = VisualTreeHelper.GetParent(v))
            {
                if (v is T)
                {
                    return (T)v;
                }
            }
            return null;
        }

        private IChainComponentViewModel GetData(IDataObject data)
        {
            if(data.GetFormats().Contains("ChainCallDef.Move"))
            {
                var v = data.GetData("ChainCallDef.Move") as FrameworkElement;
                if(v == null) return null;
                // Side effect: the source element is dimmed each time the data is read, including
                // every IsValidDataObject check during DragOver.
                v.Opacity = 0.5;
                return (IChainComponentViewModel)v.Tag;
            }
            else
            {
                return data.GetData(_supportedFormat.Name) as IChainComponentViewModel;
            }
        }

        private IList<IChainComponentViewModel> Collection
        {
            get
            {
                return (IList<IChainComponentViewModel>)ListBox.ItemsSource;
            }
        }

        private ListBox ListBox
        {
            get
            {
                return (ListBox)TargetUI;
            }
        }

        /// <summary>
        /// Returns the gap of the first item whose widened bounds contain the point, or -1 if none
        /// does. Because the margins overlap, the lower index wins between neighbours.
        /// </summary>
        private int GetCurrentIndex(Point point)
        {
            int result = -1;
            for (int i = 0; i < ListBox.Items.Count; i++)
            {
                if ((result = GetMouseOver(i, point)) >= 0)
                {
                    break;
                }
            }
            return result;
        }

        private int GetMouseOver(int i, Point point)
        {
            ListBoxItem item = GetListBoxItem(i);
            if (item == null)
            {
                return -1;
            }
            int bounds = GetBoundsPosition(item, point);
            if (bounds == -1)
            {
                return -1;
            }
            // Gap before item i for the left half, after it for the right half; for example, a
            // point in the right half of item 2 gives 3.
            return (bounds) + i;
        }

        private int GetBoundsPosition(Visual item, Point point)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(item);
            Vector offset = VisualTreeHelper.GetOffset(item);
            // The offset is relative to the item's visual parent, so the point is compared in that
            // parent's coordinate space.
            bounds = new Rect(bounds.TopLeft + offset, bounds.BottomRight + offset);
            bounds = ApplyMargin(bounds, 10);
            if (!bounds.Contains(point))
            {
                return -1;
            }
            // Example: bounds X 0..100 widen to -10..110 with midpoint 50, so X 60 returns 1 and X
            // 40 returns 0.
            return point.X > bounds.Left + (bounds.Width / 2) ? 1 : 0;
        }

        private Rect ApplyMargin(Rect bounds, int margin)
        {
            var topLeftMargin = new Vector(-margin, -margin);
            var bottomRightMargin = new Vector(margin, margin);
            return new Rect(bounds.TopLeft + topLeftMargin, bounds.BottomRight + bottomRightMargin);
        }

        private ListBoxItem GetListBoxItem(int index)
        {
            // Until containers are generated, or for an index without a container, no item is
            // matched.
            if (this.ListBox.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return this.ListBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
        }

        public void DragOver(IDataObject obj, Point overPoint)
        {
            if (!IsValidDataObject(obj))
            {
                return;
            }

            UpdateInsertionAdorner(overPoint);
        }

        private void UpdateInsertionAdorner(Point overPoint)
        {
            // The previous adorner is detached first, so at most one is ever shown.
            RemoveAdorner();
            if (ListBox.Items.Count == 0)
            {
                return;
            }
            int currentIndex = GetCurrentIndex(overPoint);
            bool isLast = false;
            // No hit, or the gap after the last item, places the adorner on the last container and
            // passes false as its second argument.
            if (currentIndex == -1 || currentIndex == ListBox.Items.Count)
            {
                currentIndex = ListBox.Items.Count - 1;
                isLast = true;
            }
            UIElement item = (UIElement)ListBox.ItemContainerGenerator.ContainerFromIndex(currentIndex);
            _adorner = new InsertionAdorner(true, !isLast, item, AdornerLayer.GetAdornerLayer(GetTopContainer()));
        }

        private void RemoveAdorner()
        {
            if (_adorner != null)
            {
                _adorner.Detach();
                _adorner = null;
            }
        }
    }
}
