/*
 * Opens a hex view for a bookmark row when it is double-clicked.
 */
using Data.Models;
using WPFComponents.Workspace.Command;

namespace WPFComponents.DataBinding.Models.Custom
{
    internal class BookmarkRow : ModelRow
    {
        public BookmarkRow(Model model, System.Collections.Generic.IEnumerable<System.Reflection.PropertyInfo> properties)
            : base(model, properties)
        {
        }

        /// <summary>
        /// Acts only when the row's model is a HexBookmark with a non-null source, then runs an
        /// OpenRangeCommand at the bookmark's offset; any other model is ignored.
        /// </summary>
        protected override void OnDoubleClick()
        {
            var hexBookmark = Model as HexBookmark;
            if (hexBookmark != null && hexBookmark.Source.Value != null)
            {
                var cmd = new OpenRangeCommand(hexBookmark.Source.Value, hexBookmark.Offset.Value);
                cmd.Run();
            }
        }
    }
}
