/*
 * Table cell type for data files that adds nothing to the base Cell.
 */
namespace WPFComponents.DataBinding.DataFiles
{
    using Components.TableView.Model;

    internal class DataFilesCell : Cell
    {

    }
}
