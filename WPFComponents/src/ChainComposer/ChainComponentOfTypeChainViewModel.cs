/*
 * Wraps a chain component whose content is an entire chain, copying the chain's name and
 * description and the place in chain into editable properties at construction. Edits stay in the
 * view model until UpdateModelValues writes Name and PlaceInChain back.
 * GetChainComponentDefinition then hands out that same updated definition.
 */
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    public class ChainComponentOfTypeChainViewModel : IChainComponentViewModel
    {
        private ChainComponentOfTypeChainDefinition _chainComponentOfTypeChainDefinition;

        public string Name { get; set; }
        public string Description { get; set; }
        public int PlaceInChain { get; set; }
        public string ChainDescription { get; set; }

        public ChainComponentOfTypeChainViewModel(ChainComponentOfTypeChainDefinition chainComponentOfTypeChainDefinition)
        {
            _chainComponentOfTypeChainDefinition = chainComponentOfTypeChainDefinition;

            // Description and ChainDescription both start from the chain definition's description,
            // and UpdateModelValues writes neither back.
            Description = chainComponentOfTypeChainDefinition.ChainDefinition.Description;
            Name = chainComponentOfTypeChainDefinition.ChainDefinition.Name;
            PlaceInChain = chainComponentOfTypeChainDefinition.PlaceInChain;
            ChainDescription = chainComponentOfTypeChainDefinition.ChainDefinition.Description;
        }

        public void UpdateModelValues()
        {
            _chainComponentOfTypeChainDefinition.ChainDefinition.Name = Name;
            _chainComponentOfTypeChainDefinition.PlaceInChain = PlaceInChain;
        }

        public ChainComponentDefinition GetChainComponentDefinition()
        {
            return _chainComponentOfTypeChainDefinition;
        }
    }
}
