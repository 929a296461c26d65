using System.Linq;
using Common.Resources;
using WPFComponents.Utils;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.Plugins.RunPlugin
{
    /// <summary>
    /// Lets the user pick one of the installed plugins to run. Cancelled stays true unless Run is
    /// pressed with a plugin chosen; Plugin is the choice.
    /// </summary>
    public class RunPluginForm : ChoiceListForm
    {
        public RunPluginForm()
            : base(ResourceService.GetString("PresentationPluginsRunPluginTitle"), ResourceService.GetString("PresentationPluginsRunPluginSelectPlugin"),
                   ServiceManager.Get<ChainRepositoryService>().GetPlugins().OrderBy(p => p.Name))
        {
        }

        public bool Cancelled
        {
            get { return Chosen == null; }
        }

        public PluginDefinition Plugin
        {
            get { return (PluginDefinition)Chosen; }
        }
    }
}
