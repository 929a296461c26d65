using System.Collections.Generic;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>The content of a decoding file: the data sources and the decodings that refer to
    /// them by Id.</para>
    /// In XAML, child elements fill Decodings without naming the property.
    /// </summary>
    [ContentProperty("Decodings")]
    public class DecodingPackage : DecodingObject
    {
        public IEnumerable<DecodingDataSource> DataSources { get; set; }

        public IEnumerable<DecodingBase> Decodings { get; set; }
    }
}
