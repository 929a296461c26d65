using System;
using System.Collections;
using System.Collections.Generic;
using Data.Tags;

namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// This interface specifies a DataView's model requirement.
    /// A viewmodel of a DataView should implement this interface so the view will able to handle directly the model given from the viewmodel. 
    /// </summary>
    public interface ITableData: IDisposable
    {
        /// <summary>
        /// list of the columns descriptors for the data's columns
        /// </summary>
        IList<ColumnDescriptor> Columns
        { get; }

        /// <summary>
        /// data of the table's rows
        /// </summary>
        IList Data
        { get; }

        /// <summary>
        /// a double click action for a row
        /// </summary>
         Action<object> DblClickAction
        { get; }

         /// <summary>
         /// Tags set used for this data's table
         /// </summary>
         TagCollection Tags
         { get; }

         /// <summary>
         /// Table category.
         /// This feild is used to find the table layout form the properties.
         /// </summary>
         TableCategory Category
         { get; }

         /// <summary>
         /// type of a single row in the data
         /// </summary>
         Type DataType
         { get; }

         /// <summary>
         /// Guid of the project that owns this table's data.
         /// </summary>
         Guid ProjectGuid
         { get; }

        /// <summary>
        /// Column layout applied to the grid for this table.
        /// </summary>
        ModelPresenter.TableLayout Layout { get; }
    }
}
