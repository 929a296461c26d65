/*
 * Layout direction choice for a column wrap panel; Horizontal is zero.
 */
namespace WPFComponents.Utils
{
    public enum ColumnWrapPanelOrientation
    {
        Horizontal,
        Vertical
    }
}
