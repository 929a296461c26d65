/*
 * Contract for an editable chain component: name, description and chain position, pushed to its
 * model or exported as a ChainComponentDefinition.
 */
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    public interface IChainComponentViewModel
    {
        string Name { get; set; }

        string Description { get; set; }

        int PlaceInChain { get; set; }

        void UpdateModelValues();

        ChainComponentDefinition GetChainComponentDefinition();
    }
}
