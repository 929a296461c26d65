/*
 * A chain subtype that is not built in. Its copy keeps the id, name and description, gives Calls a
 * new list of the same components, and shares the DecodingMethods list, while ChainComponents
 * starts empty.
 */
using System.Collections.Generic;

namespace Zalvetor.Physical.Chains.Domain
{
    public class UserDefinedChainDefinition : ChainDefinition
    {
        public override ChainDefinition CopyEntity()
        {
            var copy = new UserDefinedChainDefinition
            {
                Id = this.Id,
                Calls = new List<ChainComponentDefinition>(this.Calls),
                DecodingMethods = DecodingMethods,
                Description = Description,
                Name = Name,
            };
            return copy;
        }

        public override bool IsBuiltIn()
        {
            return false;
        }
    }
}
