using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.Services.SplashScreenService
{
	/// <summary>
	/// The splash screen: a plain borderless window in the middle of the screen, on top of the
	/// others, with the program's kind and the current start-up step.
	/// </summary>
	internal class SplashWindow : Window
	{
		private readonly TextBlock _status;

		public SplashWindow(string title)
		{
			Title = title;
			WindowStyle = WindowStyle.None;
			ResizeMode = ResizeMode.NoResize;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			ShowInTaskbar = false;
			Topmost = true;
			Width = 400;
			Height = 120;

			_status = new TextBlock { Margin = new Thickness(12), TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Bottom };
			var panel = new DockPanel();
			var heading = new TextBlock { Text = title, FontSize = 20, Margin = new Thickness(12) };
			DockPanel.SetDock(heading, Dock.Top);
			panel.Children.Add(heading);
			panel.Children.Add(_status);
			Content = new Border { BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(1), Child = panel };
		}

		public string Status
		{
			get { return _status.Text; }
			set { _status.Text = value; }
		}
	}
}
