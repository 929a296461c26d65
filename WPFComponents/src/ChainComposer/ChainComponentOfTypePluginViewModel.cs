/*
 * Presents a chain component that calls a plugin, copying the name, description, place in chain
 * and input-call flag into editable properties. It builds one parameter view model per definition
 * parameter, in the definition's order. Nothing reaches the model until UpdateModelValues writes
 * those values back and asks every parameter view model to push its own value.
 * GetChainComponentDefinition returns the wrapped definition itself.
 */
using System.Collections.Generic;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    public class ChainComponentOfTypePluginViewModel : IChainComponentViewModel
    {
        private ChainComponentOfTypePluginDefinition _chainComponentOfTypePluginDefinition;

        public IList<ChainComponentParamterViewModel> Parameters { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int PlaceInChain { get; set; }
        public bool IsInputCall { get; set; }

        public ChainComponentOfTypePluginViewModel(ChainComponentOfTypePluginDefinition chainComponentOfTypePluginDefinition)
        {
            _chainComponentOfTypePluginDefinition = chainComponentOfTypePluginDefinition;

            Name = _chainComponentOfTypePluginDefinition.PluginDefinition.Name;
            Description = _chainComponentOfTypePluginDefinition.PluginDefinition.Description;
            PlaceInChain = _chainComponentOfTypePluginDefinition.PlaceInChain;
            IsInputCall = _chainComponentOfTypePluginDefinition.IsInputCall;

            // The list is built once here, so it only covers the parameters the definition held at
            // construction.
            Parameters = new List<ChainComponentParamterViewModel>();
            foreach (ParameterForChainComponentOfTypePlugin param in chainComponentOfTypePluginDefinition.Parameters)
            {
                Parameters.Add(new ChainComponentParamterViewModel(param));
            }
        }

        public void UpdateModelValues()
        {
            // Name is written to the plugin definition object, not to the component, and
            // Description is never written back.
            _chainComponentOfTypePluginDefinition.PluginDefinition.Name = Name;
            _chainComponentOfTypePluginDefinition.PlaceInChain = PlaceInChain;
            _chainComponentOfTypePluginDefinition.IsInputCall = IsInputCall;

            foreach (ChainComponentParamterViewModel paramViewModel in Parameters)
            {
                paramViewModel.UpdateModelValue();
            }
        }

        public ChainComponentDefinition GetChainComponentDefinition()
        {
            return _chainComponentOfTypePluginDefinition;
        }
    }
}
