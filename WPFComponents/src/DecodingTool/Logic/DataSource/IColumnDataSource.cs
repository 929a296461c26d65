using System;
using System.Collections.Generic;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.Logic.DataSource
{
    /// <summary>
    /// Provides the data for column of a specified table.
    /// </summary>
    public interface IColumnDataSource
    {
        /// <summary>
        /// Gets the name of column.
        /// </summary>
        /// <value>
        /// The name of column.
        /// </value>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the type of column's values.
        /// </summary>
        /// <value>
        /// The type of column's values.
        /// </value>
        string DataType
        {
            // Database type name as text, matched through the function catalog to a DecodingType.
            get;
        }

        /// <summary>
        /// Gets the decoding functions.
        /// </summary>
        /// <value>
        /// The decoding functions.
        /// </value>
        IEnumerable<DecodingFunction> DecodingFunctions
        {
            // Applied in the order they were added; AppendDecodingFunction adds at the end.
            get;
        }

        /// <summary>
        /// Gets the table.
        /// </summary>
        /// <value>
        /// The table.
        /// </value>
        ITableDataSource Table
        {
            // Back-link to the table that owns this column.
            get;
        }

        /// <summary>
        /// Clears the currently available decoding functions.
        /// </summary>
        void ClearDecodingFunctions();

        /// <summary>
        /// Appends the specified decoding function.
        /// </summary>
        /// <param name="function">The decoding function.</param>
        void AppendDecodingFunction(DecodingFunction function);

        /// <summary>
        /// Occurs when decoding functions collection changes.
        /// </summary>
        event EventHandler DecodingFunctionsChanged;
    }
}
