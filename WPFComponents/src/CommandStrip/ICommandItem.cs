namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// An item of a command strip (a menu item or a tool strip button) whose status a
    /// CommandItemStatusEvaluatorDelegate evaluates.
    /// </summary>
    public interface ICommandItem
    {
    }
}
