using System.Linq;
using Common.Resources;
using WPFComponents.Utils;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    /// <summary>
    /// The chain manager's window: lists the chains of the chain catalog and lets the user pick the
    /// one to run. Chain stays null unless Run is pressed with a chain chosen.
    /// </summary>
    public class ChainManagerForm : ChoiceListForm
    {
        public ChainManagerForm()
            : base(ResourceService.GetString("ChainManagerChainManager"), ResourceService.GetString("ChainManagerAllChains"),
                   ServiceManager.Get<ChainRepositoryService>().GetChains().OrderBy(c => c.Name))
        {
        }

        public ChainDefinition Chain
        {
            get { return (ChainDefinition)Chosen; }
        }
    }
}
