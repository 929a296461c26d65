/*
 * Filter on selection status; ShowAll is zero, the default.
 */
namespace WPFComponents.Utils
{
    public enum FilterSelectedStatuses
    {
        ShowAll,
        Selected,
        Unselected
    }
}
