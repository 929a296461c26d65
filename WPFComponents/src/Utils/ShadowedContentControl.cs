/*
 * A ContentControl that adds four styling dependency properties, corner radii and a selection haze
 * flag and brush, and has no drawing logic of its own. Each property is registered with
 * AffectsRender, so setting any of them invalidates rendering of the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFComponents.Utils
{
    public class ShadowedContentControl : ContentControl
    {
        #region Properties

        public static readonly DependencyProperty RadiusXProperty = DependencyProperty.Register(
            "RadiusX", typeof(double), typeof(ShadowedContentControl),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender)
            );
        
        public double RadiusX
        {
            get { return (double)GetValue(RadiusXProperty); }
            set { SetValue(RadiusXProperty, value); }
        }

        public static readonly DependencyProperty RadiusYProperty = DependencyProperty.Register(
            "RadiusY", typeof(double), typeof(ShadowedContentControl),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender)
            );
        
        public double RadiusY
        {
            get { return (double)GetValue(RadiusYProperty); }
            set { SetValue(RadiusYProperty, value); }
        }

        public static readonly DependencyProperty SelectionHazeVisibleProperty = DependencyProperty.Register(
            "SelectionHazeVisible", typeof(bool), typeof(ShadowedContentControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender)
            );

        public bool SelectionHazeVisible
        {
            get { return (bool)GetValue(SelectionHazeVisibleProperty); }
            set { SetValue(SelectionHazeVisibleProperty, value); }
        }

        public static readonly DependencyProperty SelectionHazeBrushProperty = DependencyProperty.Register(
            "SelectionHazeBrush", typeof(Brush), typeof(ShadowedContentControl),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender)
            );

        public Brush SelectionHazeBrush
        {
            get { return (Brush)GetValue(SelectionHazeBrushProperty); }
            set { SetValue(SelectionHazeBrushProperty, value); }
        }
        #endregion
    }
}
