using System;
using System.Collections.Generic;
using Zalvetor.Physical.Chains.Domain;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Represents the view model for the post-chain plugins configuration view.
    /// </summary>
    public interface IPostChainPluginsConfigurationViewModel
    {
        /// <summary>
        /// Occurs when the select plugins dialog should be shown.
        /// </summary>
        event EventHandler<NotificationEventArgs<IEnumerable<PluginDefinition>, IEnumerable<PluginDefinition>>> AddPluginsNotice;
    }
}
