/*
 * View model that wraps a ChainStatus and exposes its ChainDef by reading through the wrapped
 * status on each access.
 */
using Logic.Chains;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class ChainStatusVM
    {
        public ChainStatus ChainStatus { get; private set; }
        public ChainDefinition ChainDef { get { return ChainStatus.ChainDef; } }

        public ChainStatusVM(ChainStatus chainStatus)
        {
            ChainStatus = chainStatus;
        }
    }
}
