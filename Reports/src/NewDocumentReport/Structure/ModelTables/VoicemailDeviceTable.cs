/*
 * Builds the report table for voicemails, ordered newest first. GetColumns yields a counter,
 * timestamp, caller, duration, name, a link to the saved file and a deleted-state column.
 * GetAfterHeaderElement adds a warning below the header when any caller's name was inferred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Data.Models.TelephonyModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;
using Utils.Types;
using ReportBase;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(Voicemail))]
    class VoicemailDeviceTable : ModelTable<Voicemail>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<Voicemail, TwoLinesTimeStampElement>(Common.Resources.ResourceService.GetString("GlobalTimestamp"), (v) => new TwoLinesTimeStampElement(v.Timestamp.Value), 120);
            // The single From party is wrapped in a one-element array so it can go through the
            // shared parties helper.
            yield return new TableColumn<Voicemail, IElement>(Common.Resources.ResourceService.GetString("GlobalFrom"), (v) => StructureHelper.GetPartiesElement(new Party[] { v.From.Value }, true), 150);
            yield return new TableColumn<Voicemail, StringElement>(Common.Resources.ResourceService.GetString("GlobalDuration"), (v) => new StringElement(v.Duration), 100);
            yield return new TableColumn<Voicemail, StringElement>(Common.Resources.ResourceService.GetString("GlobalName"), (v) => new StringElement(v.Name), 100);
            yield return new TableColumn<Voicemail, IElement>(Common.Resources.ResourceService.GetString("GlobalFile"), GetVoicemailFile);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<Voicemail> Reorder(IEnumerable<Voicemail> items)
        {
            // Orders by timestamp descending, so the newest voicemail comes first.
            return items.OrderByDescending((i) => i.Timestamp.Value);
        }

        /// <summary>
        /// Looks up the saved path by the voicemail's Id. Returns a link labeled with the file
        /// name, or an empty element when no path was saved.
        /// </summary>
        private static IElement GetVoicemailFile(Voicemail voicemail)
        {
            var path = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(voicemail.Id);
            var photoPath = path != null ? path.Item2 : "";
            if (!String.IsNullOrEmpty(photoPath))
            {
                string name = System.IO.Path.GetFileName(photoPath);
                return new ExternalReference(new StringElement(name), photoPath, true);
            }
            return StringElement.Empty;
        }

        public override IElement GetAfterHeaderElement(IEnumerable<Voicemail> items)
        {
            // Returns null unless at least one item has a From party whose name is marked as
            // inferred.
            if (items.Any((i) => i.From.HasContent && i.From.Value.HasContent && i.From.Value.Name.IsInferred))
            {
                return GetInferredRemark();
            }
            return null;
        }

        /// <summary>
        /// Builds the cross-reference warning from its resource string; because the method is
        /// static, it needs no table instance.
        /// </summary>
        internal static IElement GetInferredRemark()
        {
            return new Warning(Common.Resources.ResourceService.GetString("ReportsDocumentReportDocumentReportCrossReferenceRemark"));
        }
    }
}
