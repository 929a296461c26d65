using System.Windows;
using System.Windows.Controls;
using Common.Resources;

namespace WPFComponents.Windows
{
    /// <summary>
    /// Shown while a saved session is imported into a project: a message and a running progress
    /// bar. The code that imports the session closes it when done.
    /// </summary>
    public class LoadingSessionWindow : Window
    {
        public LoadingSessionWindow()
        {
            Title = ResourceService.GetString("Session");
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock
                {
                    Text = ResourceService.GetString("RestoreSessionImportingSession"),
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 0, 0, 8)
                });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16 });
            Content = panel;
        }
    }
}
