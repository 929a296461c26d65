using Zalvetor.Physical.Chains.Domain;
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ExtractionData
{
    /// <summary>
    /// Chain components get ChainTemplate if they are chain-type definitions and PluginTemplate
    /// otherwise.
    /// </summary>
    public class ChainCallDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Template of chain node
        /// </summary>
        public DataTemplate ChainTemplate { get; set; }
        /// <summary>
        /// Template of plugin node
        /// </summary>
        public DataTemplate PluginTemplate { get; set; }
        /// <summary>
        /// Template of missing plugin node
        /// </summary>
        public DataTemplate MissingTemplate { get; set; }

        /// <summary>
        /// Selects which data template to be used
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ChainComponentDefinition)
            {
                var checkedItem = item as ChainComponentDefinition;
                if (checkedItem is ChainComponentOfTypeChainDefinition)
                {
                    return ChainTemplate;
                }

                return PluginTemplate;
            }
            // Non-component items get null; MissingTemplate is never returned from here.
            return null;
        }
    }
}
