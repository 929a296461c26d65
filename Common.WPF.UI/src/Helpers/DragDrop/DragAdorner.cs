namespace Common.WPF.UI.Helpers.DragDrop
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Floating drag preview: shows an element on the adorner layer of the drag area, its top-left
    /// corner at MousePosition in the area's coordinates. It takes no hit tests, so drag events
    /// still reach the area and the drop targets under it.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly UIElement _adornment;
        private readonly AdornerLayer _adornerLayer;
        private Point _mousePosition;

        /// <summary>
        /// Adds itself to the adorned element's adorner layer; an element with no adorner layer
        /// above it shows no preview.
        /// </summary>
        public DragAdorner(UIElement adornedElement, UIElement adornment)
            : base(adornedElement)
        {
            _adornment = adornment;
            IsHitTestVisible = false;
            AddVisualChild(_adornment);

            _adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            if (_adornerLayer != null)
            {
                _adornerLayer.Add(this);
            }
        }

        /// <summary>
        /// Moving the preview only changes its transform, so the layer re-places it without a new
        /// layout pass.
        /// </summary>
        public Point MousePosition
        {
            get
            {
                return _mousePosition;
            }
            set
            {
                _mousePosition = value;
                if (_adornerLayer != null)
                {
                    _adornerLayer.Update(AdornedElement);
                }
            }
        }

        /// <summary>
        /// Takes the preview off the adorner layer.
        /// </summary>
        public void Detatch()
        {
            if (_adornerLayer != null)
            {
                _adornerLayer.Remove(this);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _adornment;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _adornment.Measure(constraint);
            return _adornment.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _adornment.Arrange(new Rect(_adornment.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_mousePosition.X, _mousePosition.Y));
            return result;
        }
    }
}
