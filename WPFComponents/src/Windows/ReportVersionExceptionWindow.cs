using System.Windows;
using System.Windows.Controls;
using Common.Resources;

namespace WPFComponents.Windows
{
    /// <summary>
    /// Tells the user that a report was made by a newer version of the program than this one and
    /// cannot be opened.
    /// </summary>
    public class ReportVersionExceptionWindow : Window
    {
        public ReportVersionExceptionWindow()
        {
            Title = ResourceService.GetString("GlobalError");
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock
                {
                    Text = ResourceService.GetString("ReportErrorVersionIsNewerThanCurrentVersion"),
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 0, 0, 12)
                });
            panel.Children.Add(new Button
                {
                    Content = "OK",
                    IsDefault = true,
                    IsCancel = true,
                    MinWidth = 75,
                    HorizontalAlignment = HorizontalAlignment.Right
                });
            Content = panel;
        }
    }
}
