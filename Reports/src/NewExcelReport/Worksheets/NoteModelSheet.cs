/*
 * Builds the notes sheet, newest first by creation time. HasContent stores the largest attachment
 * count in the set, and both GetColumns and GetRows read it to size the attachment block. Every
 * row therefore has the same number of attachment cells, with notes that have fewer attachments
 * padded by empty cells. Each attachment becomes a hyperlink to the path that SaveLinksHelper
 * reports for its id. Creation and modification times each take two columns: a date column and a
 * separate time column.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Common.Resources;

    using Data.Models;
    using Data.Models.ContactModels;

    using Reports.NewExcelReport.Infra;
    using ReportBase.ReportSet;
    using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;

    using UsersUtil.HTML;

    using global::Utils.Collections;

    [ModelTable(typeof(Note))]
    public class NoteModelSheet : ModelSheet<Note>
    {
        /// <summary>
        /// Width of the attachment block, meaning the largest attachment count on any note. It is
        /// zero until HasContent finds data, and GetColumns and GetRows must both see the same
        /// value.
        /// </summary>
        private int _attachmentsCount;

        public override System.Func<ReportBase.ReportSet.Set, System.Collections.Generic.IEnumerable<Note>> ExtractionFunction
        {
            get
            {
                return set => set.Get<Note>();
            }
        }

        public override System.Collections.Generic.IEnumerable<Note> DefaultOrder(System.Collections.Generic.IEnumerable<Note> items)
        {
            return items.OrderByDescending(i => i.Creation.Value);
        }

        /// <summary>
        /// The attachment columns sit between the modified-time column and the deleted column.
        /// GetRows adds cells in that same order.
        /// </summary>
        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalTitle"));
            yield return new BigStringColumn(ResourceService.GetString("NoteBody"));
            yield return new StringColumn(ResourceService.GetString("NoteSummary"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalAddress"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLatitude"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateLongitude"));
            // The header joins two resource strings with a hyphen, for example "Created-Date". The
            // DateTime column gets the date and the following string column gets the time.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"), ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"), ResourceService.GetString("GlobalTime")));
            for (var i = 1; i <= _attachmentsCount; i++)
            {
                yield return new StringColumn(string.Format("{0} #{1}", ResourceService.GetString("MailMessageAttachment"), i));
            }
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override System.Collections.Generic.IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var notes = GetItemsFromSet(set);

            foreach (var note in notes)
            {
                var row = new ModelRow(note);
                row.AddCells(
                    new StringCellValue(note.Title),
                    new StringCellValue(note.Body, TextExtractor.Extract(note.Body.Value)),
                    new StringCellValue(note.Summary),
                    new StringCellValue(note.Source),
                    note.Address.HasContent ? new StreetAddressCellValue(new[] { note.Address.Value }) : StringCellValue.Empty,
                    new StringCellValue(note.Position.HasContent ? note.Position.Value.Latitude.ToString() : ""),
                    new StringCellValue(note.Position.HasContent ? note.Position.Value.Longitude.ToString() : ""),
                    new RealDateTimeCellValue(note.Creation.Value),
                    new UtcCellValue(note.Creation.Value),
                    new RealDateTimeCellValue(note.Modification.Value),
                    new UtcCellValue(note.Modification.Value));

                var attachmentCells = GetAttachments(note);
                // A null result, caused by no attachments or a failed lookup, gives a full row of
                // empty attachment cells.
                if (attachmentCells == null)
                {
                    for (int i = 0; i < _attachmentsCount; i++)
                    {
                        row.AddCell(StringCellValue.Empty);        
                    }
                }
                else
                {
                    for (int i = 0; i < _attachmentsCount; i++)
                    {
                        // Pads past the note's own attachments. For example, with
                        // _attachmentsCount 3 and one link, the row gets the link followed by two
                        // empty cells.
                        row.AddCell(i < attachmentCells.Count() ? attachmentCells[i] : StringCellValue.Empty);
                    }
                }
                
                row.AddCell(new DeletedStateCellValue(note.Deleted, Report == null || Report.ShowFullDeletedState));
                row.AddCell(new EntityBookmarkInfoCellValue(note));
                
                yield return row;
            }
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            var hasContent = set.HasData<Note>();
            if (hasContent)
            {
                // Max is computed only when data exists, so it never runs on an empty sequence.
                _attachmentsCount = set.Get<Note>().Max(i => i.Attachments.Count);
            }
            return hasContent;
        }

        public override string Title
        {
            get
            {
                return ResourceService.GetString("DataModelsNotePlural");
            }
        }

        /// <summary>
        /// Returns one cell per attachment in the order GetValues yields them, or null when there
        /// are none. Any exception, such as during the path lookup, is logged with its stack trace
        /// and also turns into null, so one bad note does not stop the sheet.
        /// </summary>
        private static ICellValue[] GetAttachments(Note note)
        {
            try
            {
                if (note.Attachments.Count == 0)
                {
                    return null;
                }

                var attachmentCells = new List<ICellValue>();
                foreach (var attachment in note.Attachments.GetValues<Attachment>(true))
                {
                    var path = SaveLinksHelper.Helper.GetPath(attachment.Id);
                    // Item2 of the looked-up pair serves as both the link target and, through
                    // GetFileName, the visible text. A missing path gives an empty file name.
                    var fileName = path != null ? Path.GetFileName(path.Item2) : "";
                    var filePath = path != null ? path.Item2 : "";
                    // An attachment without a usable file name still adds an empty cell, so the
                    // positions of later attachments stay the same.
                    attachmentCells.Add(
                        !string.IsNullOrEmpty(fileName)
                            ? new HyperlinkCellValue(fileName, filePath)
                            : StringCellValue.Empty);
                }

                return attachmentCells.Count() > 0 ? attachmentCells.ToArray() : null;
            }
            catch (System.Exception e)
            {
                Services.Logger.ServiceLog.Error(string.Format("NoteModelSheet.GetAttachments() : {0}", e.StackTrace));
                return null;
            }
        }
    }
}
