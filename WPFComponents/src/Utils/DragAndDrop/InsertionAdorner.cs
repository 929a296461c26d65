using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace WPFComponents.Utils.DragAndDrop
{
    /// <summary>
    /// The line that shows where a dragged item will be inserted: along the top or the bottom edge
    /// of an item (or its left or right edge, for items laid out side by side). It is drawn in the
    /// given adorner layer until Detach.
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        private static readonly Pen LinePen;
        private readonly bool _isSeparatorHorizontal;
        private readonly bool _isInFirstHalf;
        private readonly AdornerLayer _adornerLayer;

        static InsertionAdorner()
        {
            LinePen = new Pen(Brushes.Gray, 2);
            LinePen.Freeze();
        }

        /// <param name="isSeparatorHorizontal">True to draw along the top or bottom edge, false along the left or right one.</param>
        /// <param name="isInFirstHalf">True to draw before the item (top or left), false after it.</param>
        public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _isSeparatorHorizontal = isSeparatorHorizontal;
            _isInFirstHalf = isInFirstHalf;
            _adornerLayer = adornerLayer;
            IsHitTestVisible = false;
            if (_adornerLayer != null)
            {
                _adornerLayer.Add(this);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            Point start;
            Point end;
            if (_isSeparatorHorizontal)
            {
                var y = _isInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                var x = _isInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }
            drawingContext.DrawLine(LinePen, start, end);
        }

        public void Detach()
        {
            if (_adornerLayer != null)
            {
                _adornerLayer.Remove(this);
            }
        }
    }
}
