using System.Windows;
using System.Windows.Controls;
using Common.Resources;
using Services.Application;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.About
{
    /// <summary>
    /// The program's name, version, maker and copyright, as the application service reads them
    /// from the program's assembly.
    /// </summary>
    public class AboutWindow : Window
    {
        public AboutWindow()
        {
            var application = ServiceManager.Get<ApplicationService>();

            Title = ResourceService.GetString("ClientWorkspaceDefaultMenuStripAbout");
            Width = 400;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = application.Product, FontSize = 16, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = application.Version.ToString() });
            panel.Children.Add(new TextBlock { Text = application.Company, Margin = new Thickness(0, 8, 0, 0) });
            panel.Children.Add(new TextBlock { Text = application.Copyright, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) });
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
