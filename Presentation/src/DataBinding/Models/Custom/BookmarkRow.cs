/*
 * Row for bookmark models: a double-click opens the bookmark's source at the bookmark's offset
 * through an OpenRangeCommand. For any other model, or a bookmark with no source, the double-click
 * does nothing.
 */
using System.Reflection;
using Data.Models;
using Logic.Services.Project;
using Presentation.Workspace.Command;
using System.Collections.Generic;

namespace Presentation.DataBinding.Models.Custom
{
    internal class BookmarkRow : ModelRow
    {
        public BookmarkRow(Model model, IEnumerable<PropertyInfo> properties)
            :base(model, properties)
        {
        }

        protected override void OnDoubleClick()
        {
            var hexBookmark = Model as HexBookmark;

            // A row whose model is not a HexBookmark gives null here and is skipped, like a
            // bookmark whose source is unset.
            if (hexBookmark != null &&hexBookmark.Source.Value != null)
            {
                var openRangeCommand = new OpenRangeCommand(hexBookmark.Source.Value, hexBookmark.Offset.Value);
                openRangeCommand.Run();
            }
            
        }
    }
}
