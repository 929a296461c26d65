/*
 * Lists column kinds: Default is zero, and each later member counts upward from one, Text through
 * Number.
 */
namespace Components.TableView.Model {
    /// <summary>
    /// type of column
    /// </summary>
    public enum ColumnType {
        Default = 0,
        Text,
        Image,
        TextAndImage,
        BoundImage,
        Button,
        String,
        Date,
        Number
    }
}
