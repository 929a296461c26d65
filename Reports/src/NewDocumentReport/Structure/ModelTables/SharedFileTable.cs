/*
 * Lays out shared files as a report table and supplies the element shown under its header.
 * GetColumns yields the counter, caption, source, type, time, file link, owner, comments and
 * deleted-state columns in that order, and the static helpers below build their cells. Reorder
 * puts the newest files first, and GetAfterHeaderElement gathers every party the rows mention.
 * File links come from SaveLinksHelper by file id, and comments are rendered as a flat stack of
 * labelled lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Generators.Tables;
using Utils.Collections;
using Utils.Types;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(SharedFile))]
    class SharedFileTable : ModelTable<SharedFile>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            var counterColumn = new CounterColumn(StartIndex);
            yield return counterColumn;
            
            yield return new TableColumn<SharedFile, StringElement>(Common.Resources.ResourceService.GetString("GlobalCaption"), s => new StringElement(s.Caption), 100);
            yield return new TableColumn<SharedFile, StringElement>(Common.Resources.ResourceService.GetString("GlobalSource"), s => new StringElement(s.Source), 75);
            // The type name is localised by putting "Global" in front of the enum member name, so
            // a Type named X looks up the resource key "GlobalX".
            yield return new TableColumn<SharedFile, StringElement>(Common.Resources.ResourceService.GetString("GlobalType"), s => new StringElement(Common.Resources.ResourceService.GetString(string.Format("Global{0}",s.Type.ToString()))),65);
            yield return new TableColumn<SharedFile, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("GlobalTime"), s => new TwoLinesTimeStampElement(s.TimeStamp.Value), 140, CellAlignment.Center);
            yield return new TableColumn<SharedFile, IElement>(Common.Resources.ResourceService.GetString("GlobalFile"), GetFileInfoElement, 80);
            yield return new TableColumn<SharedFile, IElement>(Common.Resources.ResourceService.GetString("CallLogParty"), s => StructureHelper.GetPartiesElement(new[] {s.Owner.Value}), 90);
            yield return new TableColumn<SharedFile, IElement>(Common.Resources.ResourceService.GetString("ReportSharedFileTableComments"), GetCommentsSimple);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<SharedFile> Reorder(IEnumerable<SharedFile> items)
        {
            // Newest first: a file with a later time stamp comes before an earlier one.
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }

        public override IElement GetAfterHeaderElement(IEnumerable<SharedFile> items)
        {
            // Collects the owner of each file, the sender of each comment and every comment
            // recipient, keeping duplicates, and passes them in that order to
            // StructureHelper.GetInferredWarning. The items are enumerated three times, so a lazy
            // sequence is evaluated again on each pass.
            var parties = new List<Party>();

            parties.AddRange(items.Select(i => i.Owner.Value));
            parties.AddRange(items.SelectMany(i => i.Comments.Select(c => c.From.Value)));
            parties.AddRange(items.SelectMany(i => i.Comments.SelectMany(c => c.To)));
            return StructureHelper.GetInferredWarning(parties);
        }

        private static IElement GetCommentsSimple(SharedFile file)
        {
            // A file without comment content gets an empty line instead of an empty stack.
            if (!file.Comments.HasContent)
                return StructureHelper.GetEmptyLine();
            var result = new List<IElement>();
                // Each comment with content adds From, Time and Body label-value pairs and then a
                // "* * *" separator, so the stack ends with a separator; comments lacking content
                // are skipped.
                foreach (var model in file.Comments.Where(c => c.HasContent))
                {                    
                    result.Add(new Strong(Common.Resources.ResourceService.GetString("GlobalFrom") + ":"));
                    result.AddRange(StructureHelper.GetParties(new[] { model.From.Value }));
                    
                    result.Add(new Strong(Common.Resources.ResourceService.GetString("GlobalTime") + ":"));
                    result.Add(new TwoLinesTimeStampElement(model.TimeStamp.Value));

                    result.Add(new Strong(Common.Resources.ResourceService.GetString("GlobalBody") + ":"));
                    result.Add(new StringElement(model.Body.ToString()));
                    
                    result.Add(new StringElement("* * *"));
                }
            
            return new Elements.Collections.Stack(result.ToArray());
        }

        private static IElement GetFileInfoElement(SharedFile file)
        {
            // The path is the second item of the tuple that SaveLinksHelper returns for the file
            // id; a null tuple or an empty path yields an empty cell rather than a link.
            var tuple = SaveLinksHelper.Helper.GetPath(file.Id);
            var path = tuple != null ? tuple.Item2 : "";
            var fileName = tuple != null ? System.IO.Path.GetFileName(path) : "";
            if (string.IsNullOrEmpty(path))
                return StringElement.Empty;
            // The link text is the file name taken from the path, e.g. a path ending in "x.jpg"
            // shows "x.jpg"; when the path has no file-name part the label falls back to "file".
            return new ExternalReference(
                                         new StringElement(string.IsNullOrEmpty(fileName) ? "file" : fileName),
                                         path,
                                         true);
        }

        private static IElement GetPartyElement(SharedFile file)
        {
            // Wraps the single owner in an array for the multi-party helper.
            return StructureHelper.GetPartiesElement(new[]{file.Owner.Value});
        }

        private static IElement GetCommentsElement(SharedFile file)
        {
            // Guards against both a null collection and an empty one before building the nested
            // table.
            if (file.Comments != null && file.Comments.Count > 0)
            {
                // Builds a headerless one-column table in which each cell is a Grid from
                // GetCommentGrid, generated over the values that Comments.GetValues(true) returns.
                var columns = new List<ITableColumn>
                              {
                                  new TableColumn<InstantMessage, Grid>("",GetCommentGrid)
                              };
                var messagesTable = new Table<InstantMessage>(columns.ToArray()) { NoHeaders = true };
                var toReturnTable = messagesTable.Generate(file.Comments.GetValues(true), false);
                toReturnTable.ReturnReportPdfElement = true;
                return toReturnTable;
            }
            return StructureHelper.GetEmptyLine();
        }

        private static Grid GetCommentGrid(InstantMessage message)
        {
            // Three label-value rows in the order From, Time and Body; a body without content
            // shows as an empty string.
            var rows = new List<Row>
                       {
                           new Row(new Strong(
                                       Common.Resources.ResourceService.GetString("GlobalFrom")), StructureHelper.GetPartiesElement(new[] { message.From.Value })),
                           new Row(new Strong(Common.Resources.ResourceService.GetString("GlobalTime")),
                                   new TwoLinesTimeStampElement(message.TimeStamp.Value)),
                           new Row(new Strong(Common.Resources.ResourceService.GetString("GlobalBody")),
                                   new StringElement(message.Body.HasContent ? message.Body.Value : ""))
                       };
            // Labels take the 0.3 share of the width and values the 0.7 share.
            return new Grid(new ColumnDefs(new[] { 0.3, 0.7 }), rows.ToArray());
        }

    }
}
