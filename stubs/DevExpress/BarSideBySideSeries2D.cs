// Stand-in for the DevExpress WPF charts, written for this project from the calls its parts make.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// A bar series: one bar per number of DataSource, side by side, each as high as its number is
    /// to the largest one. BarWidth is the part of its slot a bar fills (0 to 1).
    /// </summary>
    public class BarSideBySideSeries2D : FrameworkElement
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(object), typeof(BarSideBySideSeries2D),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty BarWidthProperty =
            DependencyProperty.Register("BarWidth", typeof(double), typeof(BarSideBySideSeries2D),
                                        new FrameworkPropertyMetadata(0.6, FrameworkPropertyMetadataOptions.AffectsRender));

        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public double BarWidth
        {
            get { return (double)GetValue(BarWidthProperty); }
            set { SetValue(BarWidthProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var items = DataSource as IEnumerable;
            if (items == null)
            {
                return;
            }

            var values = items.Cast<object>().Select(ToNumber).ToList();
            var largest = values.Count == 0 ? 0 : values.Max();
            if (largest <= 0 || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            var slot = ActualWidth / values.Count;
            var width = slot * Math.Max(0, Math.Min(1, BarWidth));
            for (var i = 0; i < values.Count; i++)
            {
                var height = ActualHeight * Math.Max(0, values[i]) / largest;
                var left = i * slot + (slot - width) / 2;
                drawingContext.DrawRectangle(Brushes.SteelBlue, null, new Rect(left, ActualHeight - height, width, height));
            }
        }

        private static double ToNumber(object item)
        {
            var convertible = item as IConvertible;
            if (convertible == null)
            {
                return 0;
            }
            try
            {
                return convertible.ToDouble(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return 0;
            }
            catch (InvalidCastException)
            {
                return 0;
            }
        }
    }
}
