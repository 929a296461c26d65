// Stand-in for Actipro's WPF ZoomContentControl, written for this project from the calls its parts
// make.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Navigation
{
    /// <summary>
    /// Shows its content scaled by <see cref="ZoomLevel"/> in a scroll viewer. The zoom commands
    /// step the level by a fifth up or down (the selected-area ones zoom the same way, as this
    /// stand-in has no area selection); ZoomToFit scales the content to fill the control.
    /// Between BeginUpdate and EndUpdate level changes are held back and shown at the end.
    /// </summary>
    public class ZoomContentControl : ContentControl
    {
        private const string ContentPartName = "PART_Content";
        private const double ZoomStep = 1.2;
        private const double MinZoomLevel = 0.05;
        private const double MaxZoomLevel = 20;

        public static readonly RoutedCommand ZoomInCommand = new RoutedCommand("ZoomIn", typeof(ZoomContentControl));
        public static readonly RoutedCommand ZoomOutCommand = new RoutedCommand("ZoomOut", typeof(ZoomContentControl));
        public static readonly RoutedCommand ZoomSelectedAreaInCommand = new RoutedCommand("ZoomSelectedAreaIn", typeof(ZoomContentControl));
        public static readonly RoutedCommand ZoomSelectedAreaOutCommand = new RoutedCommand("ZoomSelectedAreaOut", typeof(ZoomContentControl));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(
            "ZoomLevel", typeof(double), typeof(ZoomContentControl),
            new FrameworkPropertyMetadata(1.0, OnZoomLevelChanged, CoerceZoomLevel));

        private readonly ScaleTransform _scale = new ScaleTransform(1, 1);
        private int _updateDepth;

        public ZoomContentControl()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter), ContentPartName);
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer));
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.AppendChild(presenter);
            Template = new ControlTemplate(typeof(ZoomContentControl)) { VisualTree = scrollViewer };

            CommandBindings.Add(new CommandBinding(ZoomInCommand, (sender, e) => ZoomLevel *= ZoomStep));
            CommandBindings.Add(new CommandBinding(ZoomSelectedAreaInCommand, (sender, e) => ZoomLevel *= ZoomStep));
            CommandBindings.Add(new CommandBinding(ZoomOutCommand, (sender, e) => ZoomLevel /= ZoomStep));
            CommandBindings.Add(new CommandBinding(ZoomSelectedAreaOutCommand, (sender, e) => ZoomLevel /= ZoomStep));
        }

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var presenter = GetTemplateChild(ContentPartName) as ContentPresenter;
            if (presenter != null)
                presenter.LayoutTransform = _scale;
        }

        public void BeginUpdate()
        {
            _updateDepth++;
        }

        public void EndUpdate()
        {
            if (_updateDepth > 0 && --_updateDepth == 0)
                ApplyZoomLevel();
        }

        /// <summary>
        /// Sets the level at which the whole content fits in the control; nothing changes while
        /// the control or its content has no size.
        /// </summary>
        public void ZoomToFit()
        {
            var content = Content as UIElement;
            if (content == null || ActualWidth <= 0 || ActualHeight <= 0)
                return;

            content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size natural = content.DesiredSize;
            if (natural.Width <= 0 || natural.Height <= 0)
                return;

            ZoomLevel = Math.Min(ActualWidth / natural.Width, ActualHeight / natural.Height);
        }

        private static object CoerceZoomLevel(DependencyObject d, object value)
        {
            double level = (double)value;
            if (double.IsNaN(level) || double.IsInfinity(level))
                return 1.0;
            return Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, level));
        }

        private static void OnZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ZoomContentControl)d;
            if (control._updateDepth == 0)
                control.ApplyZoomLevel();
        }

        private void ApplyZoomLevel()
        {
            _scale.ScaleX = ZoomLevel;
            _scale.ScaleY = ZoomLevel;
        }
    }
}
