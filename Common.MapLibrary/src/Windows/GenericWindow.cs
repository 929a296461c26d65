namespace Common.MapLibrary.Windows
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Window that shows a view model: its content is its DataContext unless Content is set, and
    /// the view model's DialogResult closes it. Closing it any other way sets the view model's
    /// DialogResult to false, which the view models treat as cancel.
    /// </summary>
    public class GenericWindow : Window
    {
        #region [  Fields  ]
        /// <summary>
        /// Follows the content's DialogResult both ways.
        /// </summary>
        private static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(bool?), typeof(GenericWindow),
                new FrameworkPropertyMetadata(null, OnResultChanged));

        private bool _isClosed;
        #endregion

        #region [  Ctors  ]
        public GenericWindow()
        {
            SetBinding(ContentProperty, new Binding());
            SetBinding(ResultProperty, new Binding("Content.DialogResult")
            {
                RelativeSource = RelativeSource.Self,
                Mode = BindingMode.TwoWay
            });
        }
        #endregion

        #region [  Methods  ]
        protected override void OnClosed(EventArgs e)
        {
            _isClosed = true;
            if (GetValue(ResultProperty) == null)
            {
                SetCurrentValue(ResultProperty, false);
            }
            base.OnClosed(e);
        }

        private static void OnResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (GenericWindow)d;
            var result = (bool?)e.NewValue;
            if (window._isClosed || !result.HasValue)
            {
                return;
            }

            try
            {
                // Closes a window shown with ShowDialog and hands the result to its caller.
                window.DialogResult = result;
            }
            catch (InvalidOperationException)
            {
                // Not shown as a dialog (or not shown yet): a plain close.
                if (window.IsLoaded)
                {
                    window.Close();
                }
            }
        }
        #endregion
    }
}
