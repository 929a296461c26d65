/*
 * Code-behind for the address-service busy view; its constructor only loads the content defined in
 * XAML by calling InitializeComponent.
 */
namespace Common.MapLibrary.Views.AddressService
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddressServiceBusyView.xaml
    /// </summary>
    public partial class AddressServiceBusyView : UserControl
    {
        public AddressServiceBusyView()
        {
            InitializeComponent();
        }
    }
}
