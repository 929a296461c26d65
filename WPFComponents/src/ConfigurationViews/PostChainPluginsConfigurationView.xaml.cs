/*
 * Hosts the post-chain plugin configuration UI and answers its view model's requests to add
 * plugins. On each Loaded event it binds to the view model found in DataContext and listens for
 * AddPluginsNotice. Each notice opens a modal plugin selector, and the confirmed choices go back
 * through the notice's callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Zalvetor.Physical.Chains.Domain;
using WPFComponents.PluginSelector;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    public partial class PostChainPluginsConfigurationView : UserControl, IComponentConnector
    {
        private IPostChainPluginsConfigurationViewModel _model;

        public PostChainPluginsConfigurationView()
        {
            InitializeComponent();
            Loaded += PostChainPluginsConfigurationView_Loaded;
        }

        private void PostChainPluginsConfigurationView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooks the previously bound view model so that one replaced between loads no longer
            // reaches this handler.
            if (_model != null)
                _model.AddPluginsNotice -= AddPluginsNotice;

            _model = (IPostChainPluginsConfigurationViewModel) DataContext;

            // Subscribed on every Loaded event; the earlier subscription is removed first.
            _model.AddPluginsNotice += AddPluginsNotice;
        }

        private static void AddPluginsNotice(object sender, NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>> e)
        {
            var items = e.Data;

            var pluginSelector = new PluginSelectorDialog(items);
            bool? closed = pluginSelector.ShowDialog();
            // If the dialog is cancelled or closed, ShowDialog returns false or null and Completed
            // is never called.
            if (closed.HasValue && closed.Value)
            {
                var selected = pluginSelector.Plugins.Where(p => p.IsSelected);
                e.Completed(selected.Select(p => p.Plugin));
            }
        }
    }
}
