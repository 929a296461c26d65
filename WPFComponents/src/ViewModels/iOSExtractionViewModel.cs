/*
 * Holds the logical file-system and physical extraction commands for iOS devices, together with
 * the extraction type the user has selected, starting at LogicalFileSystem.
 * CurrentItemChangedCommand receives routed event args from the view and takes the new selection
 * from the Tag of the element that raised the event.
 */
using System.Windows;
using System.Windows.Input;
using Data;
using WPFComponents.Utils.MVVM;
using WPFComponents.Workspace.Command;
using WPFComponents.iOS;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.ViewModels
{
    public class iOSExtractionViewModel : BaseVM
    {
        private iOSExtractionTypes _currentIem; 
        public iOSExtractionViewModel()
        {
            LogicalFileSystemExtractionCommand = new iOSLogicalExtractionCommand();
            PhysicalExtractionCommand = new iOSPhysicalExtractionCommand();
            CurrentItemChangedCommand = new ActionCommand<RoutedEventArgs>(CurrentItemChangedCommandExecurte);         
            CurrentItem = iOSExtractionTypes.LogicalFileSystem;
        }

        public ICommand LogicalFileSystemExtractionCommand { get; set; }

        public ICommand PhysicalExtractionCommand { get; set; }

        public ICommand CurrentItemChangedCommand { get; set; }

        void CurrentItemChangedCommandExecurte(RoutedEventArgs args)
        {
            // Events with no source, a source that is not a FrameworkElement, or an empty Tag
            // leave the selection unchanged.
            if (args != null && args.OriginalSource != null)
            {
                FrameworkElement fe = args.OriginalSource as FrameworkElement;
                if (fe != null && fe.Tag != null)
                {
                    // The Tag must hold an iOSExtractionTypes value; a tag of another type, such
                    // as a string, makes this cast throw.
                    CurrentItem = (iOSExtractionTypes)fe.Tag;
                }
            }
        }      

        public iOSExtractionTypes CurrentItem
        {
            get
            {
                return _currentIem; 
            }
            set
            {
                if (_currentIem != value)
                {
                    _currentIem = value;
                    this.OnPropertyChanged("CurrentItem");
                }
            }
        }                
    }
}
