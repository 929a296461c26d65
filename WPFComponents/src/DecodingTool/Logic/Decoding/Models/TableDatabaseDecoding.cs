using System.Collections.Generic;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines the decoding of one table of a database: the columns decoded from it.</para>
    /// In XAML, child elements fill ColumnDecodings without naming the property.
    /// </summary>
    [ContentProperty("ColumnDecodings")]
    public class TableDatabaseDecoding : DatabaseDecodingBase
    {
        public string TableName { get; set; }

        public IEnumerable<ColumnDatabaseDecoding> ColumnDecodings { get; set; }
    }
}
