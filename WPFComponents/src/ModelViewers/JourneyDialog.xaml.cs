using System.Windows;

namespace WPFComponents.ModelViewers
{
    /// <summary>
    /// A journey's name, times and source, and its way points in order.
    /// </summary>
    public partial class JourneyDialog : Window
    {
        public JourneyDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The journey shown; it is the dialog's DataContext.
        /// </summary>
        public Data.Models.LocationModels.Journey Journey
        {
            get { return DataContext as Data.Models.LocationModels.Journey; }
            set { DataContext = value; }
        }
    }
}
