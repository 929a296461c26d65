using System.Windows.Controls;

namespace WPFComponents.DataDisplay.Map
{
    /// <summary>
    /// The location grid with the map of its rows beside it: the view content puts the grid into
    /// TableHost; the map's markers and fly-to requests come from the grid's MapDataGridVM.
    /// </summary>
    public partial class MapDataDisplayView : UserControl
    {
        public MapDataDisplayView()
        {
            InitializeComponent();
        }
    }
}
