using System;
using System.Collections.Generic;
using System.Drawing;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Serializable snapshot of the hex view's per data type colours.
    /// </summary>
    [Serializable]
    public class HexViewModelsConfigurationSavings
    {
        public List<HexColorConfigletSavings> HexColorConfigletSavings { get; set; }
    }

    /// <summary>
    /// The colours of one data type; KeyString is the key the colours are stored under.
    /// </summary>
    [Serializable]
    public class HexColorConfigletSavings
    {
        public string KeyString { get; set; }

        public string Name { get; set; }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }
    }
}
