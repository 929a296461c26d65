namespace Common.WPF.UI.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// Slider with differed update of the Value property
    /// </summary>
    public class DifferedSlider : Slider
    {
        #region DifferedValue

        /// <summary>
        /// Value property dependency property
        /// </summary>
        public Double DifferedValue
        {
            get { return (Double) GetValue(DifferedValueProperty); }
            set { SetValue(DifferedValueProperty, value); }
        }

        /// <summary>
        /// Value property dependency property
        /// </summary>
        public static readonly DependencyProperty DifferedValueProperty =
            DependencyProperty.Register(
                "DifferedValue",
                typeof(Double),
                typeof(DifferedSlider),
                new FrameworkPropertyMetadata(
                    (Double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, 
                    OnDifferedValueChanged)
                );

        /// <summary>
        /// Value property changed, set the actual value if not dragging
        /// </summary>
        private static void OnDifferedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (DifferedSlider)d;
            // Outside changes to DifferedValue during a drag leave Value untouched, so the thumb
            // is not moved under the pointer. When the drag ends, Value overwrites them.
            if (!slider._isDragging)
            {
                slider.SetValue(ValueProperty, e.NewValue);
            }
        }

        #endregion

        /// <summary>
        /// While true, Value follows the thumb, but DifferedValue, which binds two-way by default,
        /// is not written.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Overridden OnThumbDragStarted event
        /// </summary>
        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);

            _isDragging = true;
        }

        /// <summary>
        /// Overridden OnThumbDragCompleted event
        /// </summary>
        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            // Cleared before the write-back so the change callback does not skip it.
            _isDragging = false;

            base.OnThumbDragCompleted(e);

            SetValue(DifferedValueProperty, Value);
        }

        /// <summary>
        /// Overridden OnPreviewMouseLeftButtonDown
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // With IsMoveToPointEnabled a click moves the thumb without a thumb drag, so the new
            // Value is committed here. The base call runs first so Value has already moved.
            if (IsMoveToPointEnabled && !_isDragging)
            {
                SetValue(DifferedValueProperty, Value);
            }
        }

        /// <summary>
        /// Overridden OnValueChanged, commits changes made without a thumb drag
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            if (!_isDragging)
            {
                SetValue(DifferedValueProperty, newValue);
            }
        }
    }
}
