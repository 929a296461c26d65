// Stand-in for the Infragistics data grid, written for this project from the calls its parts make.
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Plain stand-in: the framework's data grid, under the name the parts' XAML uses.
    /// </summary>
    public class XamDataGrid : DataGrid
    {
    }
}
