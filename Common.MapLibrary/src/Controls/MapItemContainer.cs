namespace Common.MapLibrary.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// The element that shows one map marker.
    /// </summary>
    public class MapItemContainer : ContentControl
    {
        #region [  Methods  ]
        /// <summary>
        /// Blinks the marker three times to draw the eye to it. May be called from any thread.
        /// </summary>
        public void Flicker()
        {
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Flicker));
                return;
            }

            var animation = new DoubleAnimation(1.0, 0.2, TimeSpan.FromMilliseconds(250))
            {
                AutoReverse = true,
                RepeatBehavior = new RepeatBehavior(3)
            };
            BeginAnimation(OpacityProperty, animation);
        }
        #endregion
    }
}
