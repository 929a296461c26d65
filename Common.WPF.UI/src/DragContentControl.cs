namespace Common.WPF.UI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Control for the drag drop template
    /// </summary>
    public class DragContentControl : ContentControl
    {
        /// <summary>
        /// Points the default style key at this type, so the theme style declared for
        /// DragContentControl is applied instead of the plain ContentControl style.
        /// </summary>
        static DragContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DragContentControl), 
                new FrameworkPropertyMetadata(typeof(DragContentControl)));
        }

        /// <summary>
        /// Called before the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property changes.
        /// </summary>
        /// <param name="oldContent">The old value of the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property.</param>
        /// <param name="newContent">The new value of the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property.</param>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
        }
    }
}
