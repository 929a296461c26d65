using System;

namespace WPFComponents.Configuration.SaveConfiguration
{
    [Serializable]
    public class SavedConfiguration
    {
        public SavedConfiguration(GeneralConfigurationSavings generalConfigurationSavings, DataFilesConfigurationSavings dataFilesConfigurationSavings, HexViewConfigurationSavings hexViewConfigurationSavings, HexViewModelsConfigurationSavings hexViewModelsConfigurationSavings, AdditionalFieldsConfigurationSavings additionalFieldsConfigurationSavings, ReportDefaultsConfigurationSavings reportDefaultsConfigurationSavings, PostChainPluginsConfigurationSavings postChainPluginsConfigurationSavings)
        {
            GeneralConfigurationSavings = generalConfigurationSavings;
            DataFilesConfigurationSavings = dataFilesConfigurationSavings;
            HexViewConfigurationSavings = hexViewConfigurationSavings;
            HexViewModelsConfigurationSavings = hexViewModelsConfigurationSavings;
            AdditionalFieldsConfigurationSavings = additionalFieldsConfigurationSavings;
            ReportDefaultsConfigurationSavings = reportDefaultsConfigurationSavings;
            PostChainPluginsConfigurationSavings = postChainPluginsConfigurationSavings;
        }

        public GeneralConfigurationSavings GeneralConfigurationSavings { get; set; }

        public DataFilesConfigurationSavings DataFilesConfigurationSavings { get; set; }

        public HexViewConfigurationSavings HexViewConfigurationSavings { get; set; }

        public HexViewModelsConfigurationSavings HexViewModelsConfigurationSavings { get; set; }

        public AdditionalFieldsConfigurationSavings AdditionalFieldsConfigurationSavings { get; set; }

        public ReportDefaultsConfigurationSavings ReportDefaultsConfigurationSavings { get; set; }

        public PostChainPluginsConfigurationSavings PostChainPluginsConfigurationSavings { get; set; }
    }
}
