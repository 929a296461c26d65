/*
 * A decoding method links to chains through DecodingMethodChainConnector objects, which it lists
 * on both sides. It links to applications by delegating to ApplicationDefinition, which maintains
 * both sides' lists. It also holds device connectors, a legacy flag, an extraction type and
 * method, and a selected chain.
 */
using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    public class DecodingMethodDefinition : Entity
    {
        public DecodingMethodDefinition()
        {
            Chains = new List<DecodingMethodChainConnector>();
            Devices = new List<DeviceDecodingMethodConnector>();
            Applications = new List<DecodingMethodApplicationHolderDefinition>();
        }

        public virtual string Name { get; set; }
        public virtual bool IsLegacy { get; set; }
        public virtual ExtractionTypeEnum ExtractionType { get; set; }
        public virtual ExtractionMethodDefinition ExtractionMethod { get; set; }
        public virtual ChainDefinition SelectedChain { get; set; }
        public virtual IList<DecodingMethodChainConnector> Chains { get; set; }
        public virtual IList<DeviceDecodingMethodConnector> Devices { get; set; }
        public virtual IList<DecodingMethodApplicationHolderDefinition> Applications { get; set; }

        /// <summary>
        /// No duplicate check is made, so calling this twice for one chain creates two connectors.
        /// </summary>
        public virtual void AddChain(ChainDefinition chainDefinition, bool isUserAdded = false)
        {
            var chainDefinitionConnector = new DecodingMethodChainConnector
            {
                ChainDefinition = chainDefinition,
                DecodingMethod = this,
                IsUserAdded = isUserAdded
            };
            chainDefinition.DecodingMethods.Add(chainDefinitionConnector);
            Chains.Add(chainDefinitionConnector);
        }

        /// <summary>
        /// Walks backwards so removal keeps the remaining indexes valid. Every connector to the
        /// chain is detached, and the one returned is the last removed, which is the earliest in
        /// the list. Returns null if none match.
        /// </summary>
        public virtual DecodingMethodChainConnector RemoveChain(ChainDefinition chainDefinition)
        {
            DecodingMethodChainConnector removed = null;
            for (var index = Chains.Count - 1; index >= 0; index--)
            {
                var connector = Chains[index];
                if (connector.ChainDefinition == chainDefinition)
                {
                    chainDefinition.DecodingMethods.Remove(connector);
                    Chains[index].ChainDefinition = null;
                    Chains[index].DecodingMethod = null;
                    removed = connector;
                    Chains.Remove(Chains[index]);
                }
            }
            return removed;
        }

        /// <summary>
        /// Both methods delegate so that ApplicationDefinition keeps its holders and this
        /// Applications list in step.
        /// </summary>
        public virtual DecodingMethodApplicationHolderDefinition AddApplication(ApplicationDefinition applicationDefinition)
        {
            return applicationDefinition.AddDecodingMethod(this);
        }

        public virtual DecodingMethodApplicationHolderDefinition RemoveApplication(ApplicationDefinition applicationDefinition)
        {
            return applicationDefinition.RemoveDecodingMethod(this);
        }
    }
}
