using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a decoding for databases.</para>
    /// </summary>
    public class DatabaseDecoding : DatabaseDecodingBase
    {
        /// <summary>
        /// <para>Gets or sets the data source of the database.</para>
        /// </summary>
        public string DataSourceId { get; set; }

        /// <summary>
        /// <para>Gets or sets a collection of columns that will be decoded from the database.</para>
        /// </summary>
        public IEnumerable<TableDatabaseDecoding> TableDecodings { get; set; }

        /// <summary>
        /// Internal, so markup cannot set it; DataSourceId is the public reference, and this stays
        /// null until code assigns it.
        /// </summary>
        internal DatabaseDecodingDataSource DataSource { get; set; }
    }
}
