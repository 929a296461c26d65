/*
 * Offers the component view-model properties with no backing definition: UpdateModelValues does
 * nothing and GetChainComponentDefinition returns null, which callers must tolerate.
 */
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    public class ChainComponentViewModel : IChainComponentViewModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int PlaceInChain { get; set; }

        public void UpdateModelValues()
        {
        }

        public ChainComponentDefinition GetChainComponentDefinition()
        {
            return null;
        }
    }
}
