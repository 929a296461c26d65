using System.Diagnostics.CodeAnalysis;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a data source path.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1005")]
    public class DecodingDataSourcePath : DecodingObject
    {
        /// <summary>
        /// <para>Gets or sets the search pattern of a data source path.</para>
        /// </summary>
        public string SearchPattern { get; set; }
    }
}
