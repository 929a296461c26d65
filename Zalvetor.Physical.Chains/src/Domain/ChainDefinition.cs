/*
 * Models a chain as an ordered list of calls, each either a plugin component or a nested chain
 * component, positioned by PlaceInChain. The add methods append components at the next free
 * position. The query methods recurse into nested chains depth-first, so results cover the whole
 * tree. GetHoldingChains walks the other direction, from components that embed this chain up to
 * their owner chains and beyond. Subclasses decide copying and whether the chain is built in.
 */
using System;
using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    public class ChainDefinition : Entity
    {
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// Components in the order they were added; their position is held in PlaceInChain rather
        /// than implied by list order.
        /// </summary>
        public virtual IList<ChainComponentDefinition> Calls { get; set; }
        public virtual IList<DecodingMethodChainConnector> DecodingMethods { get; set; }
        /// <summary>
        /// Components in other chains that embed this chain, which GetHoldingChains uses to find
        /// its parents.
        /// </summary>
        public virtual IList<ChainComponentOfTypeChainDefinition> ChainComponents { get; set; }

        protected ChainDefinition()
        {
            Calls = new List<ChainComponentDefinition>();
            DecodingMethods = new List<DecodingMethodChainConnector>();
            ChainComponents = new List<ChainComponentOfTypeChainDefinition>();
        }

        /// <summary>
        /// PlaceInChain is the count before adding, or one past the highest position in use if that
        /// is larger, so positions are zero-based and appended. For
        /// example, the third call gets 2. The plugin's parameters are copied onto the new
        /// component.
        /// </summary>
        public virtual ChainComponentOfTypePluginDefinition AddPluginToChain(PluginDefinition pluginDefinition, string description = null, bool? isDebug = null)
        {
            var chainComponentDefinition = new ChainComponentOfTypePluginDefinition
            {
                PluginDefinition = pluginDefinition,
                PlaceInChain = GetNextPlaceInChain(),
                OwnerChain = this,
                Description = description,
                IsDebug = isDebug.HasValue ? isDebug.Value : false
            };

            foreach (var parameterForPluginDefinition in pluginDefinition.Parameters)
            {
                chainComponentDefinition.AddParameter(parameterForPluginDefinition);
            }
            Calls.Add(chainComponentDefinition);
            return chainComponentDefinition;
        }

        /// <summary>
        /// Positions the sub-chain like a plugin but copies no parameters. Only this chain's Calls
        /// list is changed.
        /// </summary>
        public virtual ChainComponentOfTypeChainDefinition AddSubChainToChain(ChainDefinition chainDefinition, string description = null, bool? isDebug = null)
        {
            var chainComponentDefinition = new ChainComponentOfTypeChainDefinition
            {
                ChainDefinition = chainDefinition,
                PlaceInChain = GetNextPlaceInChain(),
                OwnerChain = this,
                Description = description,
                IsDebug = isDebug.HasValue ? isDebug.Value : false
            };

            Calls.Add(chainComponentDefinition);
            return chainComponentDefinition;
        }

        /// <summary>
        /// The entity is expected to be a chain component. Any other entity makes chainMember null,
        /// and the OwnerChain assignment throws. Remaining components keep their PlaceInChain, so
        /// gaps can stay, and GetNextPlaceInChain still appends past the highest position.
        /// </summary>
        public virtual void RemoveChainMember(Entity entity)
        {
            var chainMember = (entity as ChainComponentDefinition);

            if (entity is ChainComponentOfTypePluginDefinition)
            {
                (entity as ChainComponentOfTypePluginDefinition).PluginDefinition = null;
            }

            if (entity is ChainComponentOfTypeChainDefinition)
            {
                (entity as ChainComponentOfTypeChainDefinition).ChainDefinition = null;
            }

            chainMember.OwnerChain = null;

            Calls.Remove(chainMember);
        }

        /// <summary>
        /// The base version returns a fresh empty chain with no name, calls or id. The two
        /// subclasses override it to copy their fields.
        /// </summary>
        public virtual ChainDefinition CopyEntity()
        {
            return new ChainDefinition();

        }

        /// <summary>
        /// Any component that is not a plugin is treated as a sub-chain and expanded in place. A
        /// plugin used twice is yielded twice.
        /// </summary>
        public virtual IEnumerable<PluginDefinition> GetPluginsInChain()
        {
            foreach (ChainComponentDefinition chainComponentDefinition in Calls)
            {
                if (chainComponentDefinition is ChainComponentOfTypePluginDefinition)
                {
                    var pluginComponent = chainComponentDefinition as ChainComponentOfTypePluginDefinition;
                    yield return pluginComponent.PluginDefinition;
                }
                else
                {
                    var chainComponent = chainComponentDefinition as ChainComponentOfTypeChainDefinition;
                    foreach (var pluginDefinition in chainComponent.ChainDefinition.GetPluginsInChain())
                    {
                        yield return pluginDefinition;
                    }
                }
            }
        }

        /// <summary>
        /// Counts plugin components only, adding the plugin count of each nested chain rather than
        /// counting the nested component itself. For example, two plugins plus a sub-chain holding
        /// three plugins gives 5.
        /// </summary>
        public virtual int GetNumberOfElements()
        {
            var sum = 0;
            foreach (var chainComponentDefinition in Calls)
            {
                if (chainComponentDefinition is ChainComponentOfTypePluginDefinition)
                {
                    sum++;
                }
                else
                {
                    var chainComponent = chainComponentDefinition as ChainComponentOfTypeChainDefinition;
                    sum += chainComponent.ChainDefinition.GetNumberOfElements();
                }
            }
            return sum;
        }

        /// <summary>
        /// Starts from the number of calls and raises it past any higher position. For example,
        /// calls at places 0 and 5 give Count 2, then 5 &gt;= 2 sets next to 6.
        /// </summary>
        private int GetNextPlaceInChain()
        {
            var next = Calls.Count;
            foreach (var call in Calls)
            {
                if (call.PlaceInChain >= next)
                {
                    next = (int)call.PlaceInChain + 1;
                }
            }
            return next;
        }

        /// <summary>
        /// The base class reports true, and only UserDefinedChainDefinition overrides this to
        /// false.
        /// </summary>
        public virtual bool IsBuiltIn()
        {
            return true;
        }

        /// <summary>
        /// Yields each distinct owner chain, then that owner's own holders. For example, if A
        /// contains B and B contains C, C yields B then A. The local list filters repeats among
        /// results of this call.
        /// </summary>
        public virtual IEnumerable<ChainDefinition> GetHoldingChains()
        {
            var chainList = new List<ChainDefinition>();
            foreach (var chainComponentOfTypeChainDefinition in ChainComponents)
            {
                if (chainComponentOfTypeChainDefinition.OwnerChain != null)
                {
                    if (!chainList.Contains(chainComponentOfTypeChainDefinition.OwnerChain))
                    {
                        chainList.Add(chainComponentOfTypeChainDefinition.OwnerChain);
                        yield return chainComponentOfTypeChainDefinition.OwnerChain;
                        foreach (var chainDefinition in chainComponentOfTypeChainDefinition.OwnerChain.GetHoldingChains())
                        {
                            if (!chainList.Contains(chainDefinition))
                            {
                                chainList.Add(chainDefinition);
                                yield return chainDefinition;
                            }
                        }
                    }
                }
            }
        }
    }
}
