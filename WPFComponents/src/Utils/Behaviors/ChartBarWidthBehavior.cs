/*
 * Sets a DevExpress side-by-side bar series' BarWidth from the number of items in its data source.
 * The width is recomputed on every LayoutUpdated while the behavior is attached.
 */
using System;
using System.Collections;
using System.Windows;

using DevExpress.Xpf.Charts;

namespace WPFComponents.Utils.Behaviors
{
   public class ChartBarWidthBehavior : System.Windows.Interactivity.Behavior<DevExpress.Xpf.Charts.BarSideBySideSeries2D>
    {
      protected override void OnAttached()
       {
          base.OnAttached();

          AssociatedObject.LayoutUpdated += AssociatedObject_LayoutUpdated;
       }

       void AssociatedObject_LayoutUpdated(object sender, EventArgs e)
       {
          IList list = AssociatedObject.DataSource as IList;
          double barWidth = 0.6;
          // The width grows by 0.07 per item up to 0.6. For example, 3 items give 0.21, and 9
          // items give 0.6 because 0.63 is capped. A source that is not an IList, or an empty
          // list, keeps 0.6.
          if (list != null && list.Count > 0)
             barWidth = Math.Min(0.6, list.Count * 0.07);
           AssociatedObject.BarWidth = barWidth;
       }

       protected override void OnDetaching()
       {
          base.OnDetaching();

          AssociatedObject.LayoutUpdated -= AssociatedObject_LayoutUpdated;
       }
    }
}
