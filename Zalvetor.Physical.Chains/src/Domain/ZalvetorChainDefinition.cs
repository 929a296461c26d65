/*
 * A chain subtype whose copy shares components and the DecodingMethods list like the user-defined
 * one. It inherits IsBuiltIn, which reports true.
 */
using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    public class ZalvetorChainDefinition : ChainDefinition
    {
        public override ChainDefinition CopyEntity()
        {
            var copy = new ZalvetorChainDefinition
            {
                Id = this.Id,
                Calls = new List<ChainComponentDefinition>(this.Calls),
                DecodingMethods = DecodingMethods,
                Description = Description,
                Name = Name,
            };
            return copy;
        }
    }
}
