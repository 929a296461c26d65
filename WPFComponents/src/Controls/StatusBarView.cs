using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WPFComponents.Controls
{
    /// <summary>
    /// The workspace's status bar: a message on the left and, while something runs, its task name
    /// and a progress bar on the right.
    /// </summary>
    public class StatusBarView : StatusBar
    {
        private readonly TextBlock _message = new TextBlock();
        private readonly TextBlock _taskName = new TextBlock { Margin = new Thickness(0, 0, 6, 0) };
        private readonly ProgressBar _progressBar = new ProgressBar { Width = 160, Height = 14 };
        private readonly StatusBarItem _progressItem;

        public StatusBarView()
        {
            Items.Add(new StatusBarItem { Content = _message });
            var progressPanel = new StackPanel { Orientation = Orientation.Horizontal };
            progressPanel.Children.Add(_taskName);
            progressPanel.Children.Add(_progressBar);
            _progressItem = new StatusBarItem { Content = progressPanel, HorizontalAlignment = HorizontalAlignment.Right, Visibility = Visibility.Collapsed };
            DockPanel.SetDock(_progressItem, Dock.Right);
            Items.Insert(0, _progressItem);
        }

        public string Message
        {
            get { return _message.Text; }
        }

        public bool IsProgressVisible
        {
            get { return _progressItem.Visibility == Visibility.Visible; }
        }

        public void SetMessage(string message)
        {
            _message.Text = message ?? string.Empty;
        }

        /// <summary>
        /// Shows the task with value done out of maximum.
        /// </summary>
        public void DisplayProgress(string taskName, int value, int maximum)
        {
            _taskName.Text = taskName ?? string.Empty;
            _progressBar.Maximum = maximum > 0 ? maximum : 1;
            _progressBar.Value = value < 0 ? 0 : value > _progressBar.Maximum ? _progressBar.Maximum : value;
            _progressItem.Visibility = Visibility.Visible;
        }

        public void HideProgress()
        {
            _progressItem.Visibility = Visibility.Collapsed;
            _taskName.Text = string.Empty;
            _progressBar.Value = 0;
        }
    }
}
