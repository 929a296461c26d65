/*
 * Models decoding data sources; the ContentProperty attribute lets XAML child elements fill
 * SearchPaths, and the database subclass adds a DatabaseType string.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a decoding data source.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1005")]
    [ContentProperty("SearchPaths")]
    public abstract class DecodingDataSource : DecodingObject
    {
        /// <summary>
        /// Null until assigned, so readers must check it.
        /// </summary>
        public IEnumerable<DecodingDataSourcePath> SearchPaths { get; set; }
    }
    public class DatabaseDecodingDataSource : DecodingDataSource {
        public string DatabaseType { get; set; }
    }
}
