/*
 * Declares a content control whose default style is keyed to its own type, so its appearance comes
 * from that style; Foreground gets new, empty metadata for it.
 */
namespace LorroTix.WpfComponents.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class LoadingRing : ContentControl
    {
        static LoadingRing()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LoadingRing), new FrameworkPropertyMetadata(typeof(LoadingRing)));

            ForegroundProperty.OverrideMetadata(
                typeof(LoadingRing), new FrameworkPropertyMetadata());
        }
    }
}
