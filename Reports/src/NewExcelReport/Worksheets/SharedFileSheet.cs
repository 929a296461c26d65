using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using ViewModels;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// One worksheet of shared files, newest first, with the file link, owner and all comments in
    /// one cell.
    /// </summary>
    [ModelTable(typeof(SharedFile))]
    public class SharedFileSheet : ModelSheet<SharedFile>
    {
        public override Func<Set, IEnumerable<SharedFile>> ExtractionFunction
        {
            get { return set => set.Get<SharedFile>(); }
        }

        public override IEnumerable<SharedFile> DefaultOrder(IEnumerable<SharedFile> items)
        {
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalCaption"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalType"));
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("GlobalFile"));
            yield return new BigStringColumn(ResourceService.GetString("CallLogParty"));
            yield return new StringColumn(ResourceService.GetString("ReportSharedFileTableComments"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var files = GetItemsFromSet(set);

            foreach (var file in files)
            {
                var row = new ModelRow(file);

                // Null rather than an empty list tells InstantMessagesToString to return an empty
                // string and no styles.
                IEnumerable<InstantMessage> comments = (file.Comments.Count > 0)
                    ? file.Comments.GetValues<InstantMessage>(true)
                    : null;
                List<CellRichTextStyle> commentsTextStyle;
                var commentsString = InstantMessagesToString(comments, out commentsTextStyle);
                var commentsCell = new StringCellValue(commentsString);
                // Styles are only set when comments exist; otherwise the cell keeps its defaults.
                if (commentsTextStyle != null)
                {
                    commentsCell.TextStyles = commentsTextStyle;
                }

                var pair = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(file.Id);
                // A missing saved path leaves the file cell empty instead of a link.
                var fileLink = pair != null ? pair.Item2 : "";
                var fileName = string.IsNullOrEmpty(fileLink) ? "" : Path.GetFileName(fileLink);
                ICellValue linkValue;
                if (string.IsNullOrEmpty(fileLink))
                {
                    linkValue = StringCellValue.Empty;
                }
                else
                {
                    // Falls back to the label "file" when the path ends in a separator and gives
                    // no file name.
                    linkValue = new HyperlinkCellValue(
                        string.IsNullOrEmpty(fileName) ? "file" : fileName,
                        fileLink);
                }
                row.AddCells(
                    new StringCellValue(file.Caption),
                    new StringCellValue(file.Source),
                    new StringCellValue(file.Type),
                    new RealDateTimeCellValue(file.TimeStamp.Value),
                    new UtcCellValue(file.TimeStamp.Value),
                    linkValue,
                    new StringCellValue(file.Owner.HasContent ? string.Format("{0} {1}", file.Owner.Value.Identifier, file.Owner.Value.Name) : ""),
                    commentsCell,
                    new DeletedStateCellValue(file.Deleted, Report == null || Report.ShowFullDeletedState), 
                    new EntityBookmarkInfoCellValue(file));

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            return set.HasData<SharedFile>();
        }

        public override string Title
        {
            get { return ViewModelService.GetPluralName(typeof(SharedFile)); }
        }

        /// <summary>
        /// Builds the comments text and the rich text ranges that style it; each range's start must
        /// match the text exactly, so text and styles have to change together.
        /// </summary>
        private static string InstantMessagesToString(IEnumerable<InstantMessage> comments, out List<CellRichTextStyle> styles)
        {
            // Styles stay null when there are no comments, which the caller checks.
            styles = null;
            if (comments == null)
            {
                return "";
            }

            var sb = new StringBuilder();
            int currentLength = 0;

            styles = new List<CellRichTextStyle>();
            Aspose.Cells.Style boldUnderline = new Aspose.Cells.Style();
            boldUnderline.Font.IsBold = true;
            boldUnderline.Font.Underline = Aspose.Cells.FontUnderlineType.DoubleAccounting;
            Aspose.Cells.Style bold = new Aspose.Cells.Style();
            bold.Font.IsBold = true;
            Aspose.Cells.Style normal = new Aspose.Cells.Style();
            normal.Font.IsBold = false;

            int pos = 0;
            foreach (InstantMessage comment in comments)
            {
                // The label is bold; the value range starts one past the label to skip the colon.
                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength,
                    Length = ResourceService.GetString("GlobalFrom").Length,
                    Style = bold,
                });
                string value = comment.From.HasContent ? string.Format("{0} {1}", comment.From.Value.Identifier, comment.From.Value.Name) : "";
                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength + ResourceService.GetString("GlobalFrom").Length + 1,
                    Length = value.Length,
                    Style = normal,
                });
                // AppendLine adds Environment.NewLine, and currentLength is taken from the builder
                // afterwards so the next label starts after it. Example: label "From" (4) and
                // value "12 Ann" (6) give "From:12 Ann" plus newline, 13 characters on Windows.
                sb.AppendLine(ResourceService.GetString("GlobalFrom") + ":" + value);
                currentLength = sb.Length;

                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength,
                    Length = ResourceService.GetString("GlobalTime").Length,
                    Style = bold,
                });
                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength + ResourceService.GetString("GlobalTime").Length + 1,
                    Length = comment.TimeStamp.HasContent ? comment.TimeStamp.ToString().Length : 0,
                    Style = normal,
                });
                sb.AppendLine(ResourceService.GetString("GlobalTime") + ":" + (comment.TimeStamp.HasContent ? comment.TimeStamp.ToString() : ""));
                currentLength = sb.Length;

                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength,
                    Length = ResourceService.GetString("GlobalBody").Length,
                    Style = bold,
                });
                styles.Add(new CellRichTextStyle()
                {
                    StartPosition = currentLength + ResourceService.GetString("GlobalBody").Length + 1,
                    Length = comment.Body.HasContent ? comment.Body.Value.Length : 0,
                    Style = normal,
                });
                sb.AppendLine(ResourceService.GetString("GlobalBody") + ":" + (comment.Body.HasContent ? comment.Body.Value : ""));
                currentLength = sb.Length;

                // The separator goes only between comments, never after the last one; Count()
                // re-enumerates the comments on each pass.
                if (pos < comments.Count() - 1)
                {
                    string commentsSeparator = "* * * * * *";
                    styles.Add(new CellRichTextStyle()
                    {
                        StartPosition = currentLength,
                        Length = commentsSeparator.Length,
                        Style = bold,
                    });
                    sb.AppendLine(commentsSeparator);
                    currentLength = sb.Length;
                }
                pos++;
            }

            return sb.ToString();
        }
    }
}
