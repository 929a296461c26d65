namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// The category a table shows: the model property the rows were grouped by and the category's
    /// caption. Grids use the pair to find the table's stored sort.
    /// </summary>
    public class TableCategory
    {
        public TableCategory(string propertyName, string categoryCaption)
        {
            PropertyName = propertyName;
            CategoryCaption = categoryCaption;
        }

        public string PropertyName { get; private set; }

        public string CategoryCaption { get; private set; }
    }
}
