/*
 * Identifies one of four pane sides; Left is zero, the default.
 */
namespace WPFComponents.ModelPresenter
{
    public enum PaneTypes
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
