/*
 * Decoding of a named database column through function definitions; ContentProperty lets XAML
 * child elements fill FunctionDefinitions.
 */
using System.Collections.Generic;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    [ContentProperty("FunctionDefinitions")]
    public class ColumnDatabaseDecoding : DatabaseDecodingBase
    {
        public string ColumnName { get; set; }

        public IEnumerable<DecodingFunctionDefinition> FunctionDefinitions { get; set; }
    }
}
