using Plugins;
using Zalvetor.Physical.Chains.Domain;

namespace Logic.Plugins
{
    /// <summary>
    /// A chain step whose plugin is built into the program rather than loaded from the catalog,
    /// e.g. the garbage cleaner that runs after every chain. It only lives in chain copies and is
    /// never stored.
    /// </summary>
    public class HardPluginDefinition : PluginDefinition
    {
        public HardPluginDefinition(IPlugin plugin)
        {
            Plugin = plugin;
        }

        public virtual IPlugin Plugin { get; private set; }
    }
}
