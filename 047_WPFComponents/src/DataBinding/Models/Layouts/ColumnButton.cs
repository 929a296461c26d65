namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// The button column of the model tables: the tables name it so, and a layout that gives a
    /// column this name configures that column (its caption, width and click action).
    /// </summary>
    internal static class ColumnButton
    {
        public const string Name = "ColumnButton";
    }
}
