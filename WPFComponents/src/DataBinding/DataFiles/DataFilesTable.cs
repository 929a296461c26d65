/*
 * Table type for data files that adds nothing to the base Table.
 */
namespace WPFComponents.DataBinding.DataFiles
{
    using Components.TableView.Model;

    class DataFilesTable : Table
    {

    }
}
