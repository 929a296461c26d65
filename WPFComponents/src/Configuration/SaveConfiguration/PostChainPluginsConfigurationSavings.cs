using System;
using System.Collections.Generic;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Serializable snapshot of the plugins run after a chain, in their run order.
    /// </summary>
    [Serializable]
    public class PostChainPluginsConfigurationSavings
    {
        public List<IPostChainPluginConfigletSavings> PostChainPluginConfigletsSavings { get; set; }
    }

    /// <summary>
    /// A saved post-chain plugin entry, of any version of the entry format.
    /// </summary>
    public interface IPostChainPluginConfigletSavings
    {
    }

    /// <summary>
    /// A post-chain plugin entry that names its plugin.
    /// </summary>
    [Serializable]
    public class PostChainPluginConfigletSavingsV2 : IPostChainPluginConfigletSavings
    {
        public string PlugName { get; set; }

        public bool IsEnabled { get; set; }
    }
}
