/*
 * Image size filter choices; None is zero, the value an unset field holds.
 */
namespace WPFComponents.ImageTable
{
    public enum FilterImageSize
    {
        None,
        Small,
        Medium,
        Large
    }
}
