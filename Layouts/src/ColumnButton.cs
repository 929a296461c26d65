/*
 * Supplies the fixed column name "ButtonColumn" through a static property.
 */
namespace Layouts
{
    public static class ColumnButton
    {
        public static string Name
        {
            get { return "ButtonColumn"; }
        }
    }
}
