/*
 * Declares a table type that adds nothing to the base Table.
 */
using Components.TableView.Model;
using Logic.DataContent;

namespace Presentation.DataBinding.DataFiles
{
    internal class DataFilesTable : Table
    {
    }
}
