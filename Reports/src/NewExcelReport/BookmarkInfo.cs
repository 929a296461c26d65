/*
 * Holds a cell reference and a model type name, both fixed at construction.
 */
namespace Reports.NewExcelReport
{
    public class BookmarkInfo
    {
        public BookmarkInfo(string cell, string typeName)
        {
            this.BookmarkeRowCell = cell;
            this.BookmarkedModelTypeName = typeName;
        }
        public string BookmarkeRowCell { get; private set; }
        public string BookmarkedModelTypeName { get; private set; }
    }
}
