/*
 * Reset targets: none, last saved or origin; None is zero.
 */
namespace WPFComponents.ViewModels
{
    public enum ResetTo
    {
        None,
        LastSaved,
        Origin
    }
}
