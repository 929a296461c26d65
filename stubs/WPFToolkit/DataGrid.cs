// Stand-in for the WPF Toolkit of 2008, written for this project from the calls its parts make.
namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// The toolkit's data grid went into the framework as System.Windows.Controls.DataGrid; this
    /// name keeps the callers' toolkit XAML and casts working on top of it.
    /// </summary>
    public class DataGrid : System.Windows.Controls.DataGrid
    {
    }
}
