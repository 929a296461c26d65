/*
 * Builds a string cell that describes the bookmark attached to an entity, with one line each for
 * its name, description, creation date and modification date, and each line starting with a bold
 * localized label. The text comes from a static helper that runs in the base-constructor
 * initializer and also fills the static _styles list. The constructor body then hands that list to
 * TextStyles, so these two steps must stay in this order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Common.Resources;
using Data;

namespace Reports.NewExcelReport.Infra
{
    [DebuggerDisplay("Value={Value}")]
    public class EntityBookmarkInfoCellValue : StringCellValue
    {
        /// <summary>
        /// Holds the style ranges of the latest extraction. It is replaced on every call, so each
        /// instance takes the list built for its own entity.
        /// </summary>
        private static List<CellRichTextStyle> _styles;

        public EntityBookmarkInfoCellValue(object entity)
            : base(ExtractTtextFromBookmark(entity))
        {
            TextStyles = _styles;
        }

        private static string ExtractTtextFromBookmark(object entity)
        {
            // Reset for every entity, so an unbookmarked one gets an empty list and not the
            // previous entity's.
            _styles = new List<CellRichTextStyle>();
            var bookmark = EntityBookmarkService.GetBookmark(entity);
            if (null == bookmark)
                return "";

            string value = "";

            Aspose.Cells.Style boldStyle = new Aspose.Cells.Style();
            boldStyle.Font.IsBold = true;

            // A missing creation date gives an empty value. A modification date that is missing or
            // equal to DateTime.MinValue also gives an empty value.
            var properties = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>(ResourceService.GetString("GlobalName"), bookmark.Name),
                new KeyValuePair<string, string>(ResourceService.GetString("GlobalDescription"), bookmark.Description),
                new KeyValuePair<string, string>(ResourceService.GetString("GlobalCreated"), bookmark.CreationDate == null ? "" : bookmark.CreationDate.ToString()),
                new KeyValuePair<string, string>(ResourceService.GetString("GlobalModified"),
                    bookmark.LastModifiedDate == null || bookmark.LastModifiedDate.Value.DateTime == System.DateTime.MinValue
                        ? ""
                        : bookmark.LastModifiedDate.ToString()),
            };

            foreach (var prop in properties)
            {
                // Each label's bold range starts at the current text length; for example, after a
                // first line "Name: x\n" (8 characters) the next label starts at 8.
                int start = value.Length == 0 ? 0 : value.Length;
                var line = string.Format("{0}:", prop.Key);
                _styles.Add(new CellRichTextStyle() {StartPosition = start, Length = line.Length, Style = boldStyle});
                value += string.Format("{0} {1}\n", line, prop.Value);
            }

            return value;
        }
    }
}
