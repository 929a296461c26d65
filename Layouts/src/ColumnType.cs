namespace Layouts
{
    /// <summary>
    /// Default comes first so an unset column type takes it.
    /// </summary>
    public enum ColumnType
    {
        Default,

        /// <summary>
        /// a cell with text
        /// </summary>
        Text,

        /// <summary>
        /// a cell with image
        /// </summary>
        Image,

        /// <summary>
        /// cell with text and image on left and text on right, ( like images in game procesdures values)
        /// </summary>
        TextAndImage,

        /// <summary>
        /// cell with bound image, valid for integer values or strings
        /// </summary>
        BoundImage,

        /// <summary>
        /// a cell with button to be clicked
        /// </summary>
        Button,

        /// <summary>
        /// cells of text, of dates and of numbers; long text (e.g. cookie values) shows as text
        /// </summary>
        String,
        Date,
        Number,
        LongText
    }
}
