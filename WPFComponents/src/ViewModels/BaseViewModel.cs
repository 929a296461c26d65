namespace WPFComponents.ViewModels
{
    /// <summary>
    /// The view models' base under the name this namespace's callers use; it is the MVVM
    /// BaseViewModel, so the view model template selector serves these view models too.
    /// </summary>
    public class BaseViewModel : Utils.MVVM.BaseViewModel
    {
    }
}
