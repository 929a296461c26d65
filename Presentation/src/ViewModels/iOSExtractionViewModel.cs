/*
 * View model for choosing between iOS logical and physical extraction. It exposes the two
 * extraction commands and a command that sets the current item from the Tag of the element that
 * raised a routed event. CurrentItem starts as physical extraction and raises PropertyChanged only
 * when its value actually changes.
 */
using System.Windows;
using System.Windows.Input;
using Presentation.Workspace.Command;
using WPFComponents.iOS;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils.MVVM;

namespace Presentation.ViewModels
{
  public class iOSExtractionViewModel : BaseVM
  {
    private iOSExtractionTypes _currentIem;

    public iOSExtractionViewModel()
    {
      LogicalFileSystemExtractionCommand = new iOSLogicalExtractionCommand();
      PhysicalExtractionCommand = new iOSPhysicalExtractionCommand();
      CurrentItemChangedCommand = new ActionCommand<RoutedEventArgs>(CurrentItemChangedCommandExecurte);
      CurrentItem = iOSExtractionTypes.PhysicalExtraction;
    }

    public ICommand LogicalFileSystemExtractionCommand { get; set; }
    public ICommand PhysicalExtractionCommand { get; set; }
    public ICommand CurrentItemChangedCommand { get; set; }

    private void CurrentItemChangedCommandExecurte(RoutedEventArgs args)
    {
      if (args != null && args.OriginalSource != null)
      {
        var source = args.OriginalSource as FrameworkElement;
        if (source != null && source.Tag != null)
        {
          // The unboxing cast throws InvalidCastException if Tag holds anything that does not
          // unbox to iOSExtractionTypes.
          CurrentItem = (iOSExtractionTypes)source.Tag;
        }
      }
    }

    public iOSExtractionTypes CurrentItem
    {
      get { return _currentIem; }
      set
      {
        if (_currentIem != value)
        {
          _currentIem = value;
          OnPropertyChanged("CurrentItem");
        }
      }
    }
  }
}
