using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.PluginSelector
{
    /// <summary>
    /// Lets the user tick plugins out of the given ones; OK closes with true, and the ticked rows
    /// of Plugins are the choice.
    /// </summary>
    public partial class PluginSelectorDialog : Window
    {
        public PluginSelectorDialog(IEnumerable<PluginDefinition> plugins)
        {
            Plugins = new ObservableCollection<PluginSelectorPluginViewModel>(plugins.Select(p => new PluginSelectorPluginViewModel { Plugin = p }));
            InitializeComponent();
        }

        public ObservableCollection<PluginSelectorPluginViewModel> Plugins { get; private set; }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
