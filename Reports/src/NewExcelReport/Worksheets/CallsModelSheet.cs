/*
 * Exports the calls of a report set as one worksheet row each, ordered by timestamp with the
 * newest first. GetColumns fixes the header order, and GetRows fills each ModelRow with cells in
 * that same order, so the two lists must be changed together. The parties cell comes from
 * SmsModelSheet.GetPartiesValue. The sheet title is taken from the view model's plural name for
 * Call rather than from a resource key.
 */
using System.Collections.Generic;
using System.Linq;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase.ReportSet;
using Data.Models.TelephonyModels;
using System;
using ViewModels;
using Common.Resources;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// New-style Excel export for the Call model. Exports all data model values, but deleted states in
    /// a special way.
    /// </summary>
    [ModelTable(typeof(Call))]
    public class CallsModelSheet : ModelSheet<Call>
    {
        public override Func<Set, IEnumerable<Call>> ExtractionFunction
        {
            get { return set => set.Get<Call>(); }
        }

        public override IEnumerable<Call> DefaultOrder(IEnumerable<Call> items)
        {
            return items.OrderByDescending(c => c.TimeStamp.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("CallLogCountryCode"));
            yield return new StringColumn(ResourceService.GetString("CallLogNetworkCode"));
            yield return new StringColumn(ResourceService.GetString("NetworkName"));
            yield return new BigStringColumn(ResourceService.GetString("CallLogParty"));
            // The Date column receives a RealDateTimeCellValue and the Time column a UtcCellValue,
            // both built from the same TimeStamp. The 12 headers here correspond one to one with
            // the 12 cells added in GetRows.
            yield return new DateTimeColumn(ResourceService.GetString("GlobalDate"));
            yield return new StringColumn(ResourceService.GetString("GlobalTime"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateDuration"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateCallType"));
            yield return new StringColumn(ResourceService.GetString("GlobalVideoCall"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var calls = GetItemsFromSet(set);
            foreach (var call in calls)
            {
                var row = new ModelRow(call);
                // A true VideoCall gives the localized "yes" text, and a false one gives an empty
                // cell rather than a "no". The deleted state is shown in full when no Report is
                // attached or Report.ShowFullDeletedState is true.
                row.AddCells(
                    new StringCellValue(call.CountryCode),
                    new StringCellValue(call.NetworkCode),
                    new StringCellValue(call.NetworkName),
                    SmsModelSheet.GetPartiesValue(call.Parties),
                    new RealDateTimeCellValue(call.TimeStamp.Value),
                    new UtcCellValue(call.TimeStamp.Value),
                    new StringCellValue(call.Duration),
                    new StringCellValue(call.Type.Value.ToLocalizedString()),
                    new StringCellValue(call.VideoCall.Value ? ResourceService.GetString("GlobalYes") : ""),
                    new StringCellValue(call.Source),
                    new DeletedStateCellValue(call.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(call)
                    );

                yield return row;
            }
        }
        public override bool HasContent(Set set)
        {
            // Checks the set for Call data directly, so an empty set produces no sheet without any
            // rows being built.
            return set.HasData<Call>();
        }

        public override string Title
        {
            // Unlike the other sheets, the title comes from ViewModelService's plural name for the
            // Call type.
            get { return ViewModelService.GetPluralName(typeof(Call)); }
        }
    }
}
