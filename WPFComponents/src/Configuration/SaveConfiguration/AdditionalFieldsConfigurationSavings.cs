using System;
using System.Collections.Generic;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Serializable snapshot of additional field settings for saved configurations.
    /// </summary>
    [Serializable]
    public class AdditionalFieldsConfigurationSavings
    {

        public List<AdditonalFieldConfigletSavings> AdditonalFieldConfigletSavings { get; set; }
    }

    /// <summary>
    /// Property names are part of the serialized form; renaming them breaks saved files.
    /// </summary>
    [Serializable]
    public class AdditonalFieldConfigletSavings
    {
        public string Name { get; set; }

        public bool Required { get; set; }

        public bool IsList { get; set; }

        public string DefaultValue { get; set; }

        public string Options { get; set; }

        public bool IsSystem { get; set; }

        public string FieldType { get; set; }

    
    }
}
