using System.Windows;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// The settings window: its pages, the chosen page, and the commands that apply, save, load or
    /// drop the changes. Its DataContext is a ConfigurationSettingsViewModel, which closes it.
    /// </summary>
    public partial class ConfigurationSettingsWindow : Window
    {
        public ConfigurationSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
