/*
 * Builds the phones section of a structure document report: a caption and a table with one row per
 * phone, showing contact presence, totals, call duration and call, SMS and MMS counts. ExtractData
 * takes the first active phone group and orders it, HasData tests whether such a group exists, and
 * GenerateInternal walks the groups from SplitSetGroups, records pages and bookmarks in PageRepo
 * and yields each group's caption and table. GenerateInternal stores in a static flag whether the
 * report is exactly a DOC or PDF report. GetPhonesTable reads that flag later to choose between
 * flat detail columns from ExtractDetailsSimple and nested tables from ExtractDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Analytics;
using Logic.Services.Reports;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils;
using ReportBase.ReportSet;
using Common.Resources;
using Services.Logger;

namespace Reports.NewDocumentReport.Structure
{
    class AnalyticsPhonesGenerator : Generator<AnalyticsActivityPhone>
    {
        /// <summary>
        /// Static, so it is shared by every instance and every report. It is written when
        /// enumeration of GenerateInternal starts and read when GetPhonesTable is enumerated, so it
        /// must be set before any table is built.
        /// </summary>
        static bool _simpleStructureReport;

        /// <summary>
        /// Yields nothing when there is no active phone group; otherwise it yields one new group
        /// holding the ordered items of only the first phone group found.
        /// </summary>
        protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
        {
            var activities = report.Set.ActiveGroups
                .OfType<SetGroup<AnalyticsActivityPhone>>()
                .FirstOrDefault();
            if (activities != null)
            {
                // With default sortings, phones are ordered by TotalCount from highest to lowest,
                // so counts 5, 12 and 3 come out as 12, 5, 3. Otherwise SortManager supplies the
                // order kept for this project's Guid and the phone type.
                var items = !report.DefaultSortings ? SortManager.GetOrderedItems<AnalyticsActivityPhone>(report.Set.Project.Guid, typeof(AnalyticsActivityPhone), activities) : activities.OrderByDescending(n => n.TotalCount);
                yield return new SetGroup<AnalyticsActivityPhone>(items);
            }
        }

        /// <summary>
        /// True when at least one active group holds phones, whatever its size, so an empty group
        /// still counts as data.
        /// </summary>
        protected override bool HasData(StructureDocumentReport report)
        {
            return report.Set.ActiveGroups
                .OfType<SetGroup<AnalyticsActivityPhone>>()
                .Any();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            // Compares exact runtime types, so a class derived from DOCReport or PDFReport gets
            // the nested-table details, not the flat ones.
            _simpleStructureReport = documentReport.GetType() == typeof(DOCReport) || documentReport.GetType() == typeof(PDFReport);

            // A null result ends generation without logging anything.
            var groups = SplitSetGroups(documentReport);
            if (groups == null)
                yield break;

            // Copied into a list because it is enumerated three times: for the null check, for the
            // sum and for the loop.
            var list = new List<ISetGroup>(groups);
            // Only when every group is null does this log and stop; a single non-null group is
            // enough to go on.
            if (!list.Any(g => g != null))
            {
                ServiceLog.Info("Structure generation: Analytics Phones table - no data");
                yield break;
            }

            // The sum of all group sizes becomes the count shown in each caption, so every group's
            // caption shows the same grand total.
            var total = list.Sum(n => n.Count);
            var startIndex = 0;

            bool splitHtml = documentReport is HTMLReport ? ((HTMLReport)documentReport).SplitHtml : false;
            // In split HTML output for a report that is not a single report, the section starts on
            // a new page index before its first table.
            if (splitHtml && !documentReport.IsSingleReport)
                PageRepo.Instance.CurrentPageIndex += 1;
            // The foreach casts each item to SetGroup<AnalyticsActivityPhone>, so a non-null group
            // of any other type throws InvalidCastException.
            foreach (SetGroup<AnalyticsActivityPhone> group in list)
            {
                if (group != null)
                {
                    // Registers the group under its lower-cased name with spaces turned into
                    // underscores, so "Top Phones" becomes "top_phones".
                    PageRepo.Instance.Add(group.Name.ToLower().Replace(" ", "_"), typeof(AnalyticsActivityPhone).Name);
                    ServiceLog.Info("Structure generation: AnaliticsActivityOther ({0})", new object[] { group.Count });
                    var phones = GetPhonesTable(group,startIndex,total);

                    // Bookmarks are taken from the elements' ids before the elements are yielded,
                    // and each element gets the current page index as it goes out.
                    PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(phones));

                    foreach (var phone in phones)
                    {
                        PageRepo.Instance.SetPageIndexToElement(phone);
                        yield return phone;
                    }
                    // Carries the row numbering on across groups: after a first group of 40
                    // phones, the next group's counter starts at 40.
                    startIndex += group.Count;
                    PageRepo.Instance.CurrentPageIndex += 1;
                }
            }
        }

        /// <summary>
        /// Yields nothing for a null group; otherwise it yields a caption with a table id, then the
        /// generated table.
        /// </summary>
        static IEnumerable<IElement> GetPhonesTable(IEnumerable<AnalyticsActivityPhone> group, int startIndex = 0, int total = 0)
        {
            string id;
            if (group != null)
            {
                id = AnalyticsActivitiesGenerator.PrepareTableId(ResourceService.GetString("AnalyticsPhones"));

                // The caption count is total when it is positive; with the default total of 0 the
                // group's own size is shown instead.
                yield return new Caption(ResourceService.GetString("AnalyticsPhones"), total > 0 ? total : total > 0 ? total : group.Count()) { Id = id };

                var columns = new List<ITableColumn>();
                // The counter column starts at startIndex, which keeps numbering continuous with
                // earlier groups.
                columns.Add(new CounterColumn(startIndex));
                columns.Add(new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("GlobalPhone"), p => new StringElement(p.Phone), 100));
                columns.Add(new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityInContacts"), p => new StringElement(p.InContacts.ToString()), 85));
                columns.Add(new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCount"), p => new StringElement(p.TotalCount.ToString()), 60));
                columns.Add(new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCallsDuration"), p => new StringElement(p.TotalCallsDuration.ToString()), 85));
                // Simple reports get three flat label/value columns; the other reports get one
                // Details column with nested tables per row.
                if (_simpleStructureReport)
                {
                    columns.AddRange(ExtractDetailsSimple());
                }
                else
                {
                    columns.Add(new TableColumn<AnalyticsActivityPhone, Stack>(ResourceService.GetString("GlobalDetails"), ExtractDetails));
                }

                var table = new Table<AnalyticsActivityPhone>(columns.ToArray());

                yield return table.Generate(group, false);

            }
            yield break;
        }

        /// <summary>
        /// Returns three columns, for calls, SMS and MMS, whose cells each list localized
        /// label/value pairs for one phone. ContactNames is passed as it is here, while
        /// ExtractDetails runs it through StringHelper.GetStringForReport.
        /// </summary>
        static IEnumerable<ITableColumn> ExtractDetailsSimple()
        {
            string iconCol = ResourceService.GetString("ReportAnalyticsPhoneCallsDetails");
            yield return new TableColumn<AnalyticsActivityPhone, ListOfPairStringElement>(iconCol, phone => new ListOfPairStringElement(new[]
            {
                new PairStringElement(ResourceService.GetString("Model_Contact"), phone.ContactNames),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityIncomingCount"), phone.IncomingCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityOutgoingCount"), phone.OutgoingCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityMissedCount"), phone.MissedCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityUnknownCount"), phone.UnknownCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityTotalCallsCount"), phone.TotalCallsCount.ToString()),
            }));

            string iconAppCol = ResourceService.GetString("ReportAnalyticsPhoneSmsDetails");
            yield return new TableColumn<AnalyticsActivityPhone, ListOfPairStringElement>(iconAppCol, phone => new ListOfPairStringElement(new[]
            {
                new PairStringElement(ResourceService.GetString("AnalyticsActivitySentSMSCount"), phone.SentSMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityReceivedSMSCount"), phone.ReceivedSMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityDraftSMSCount"), phone.DraftSMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityUnknownSMSCount"), phone.UnknownSMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityTotalSMSCount"), phone.TotalSMSCount.ToString()),
            }));

            string iconRcvMMSCol = ResourceService.GetString("ReportAnalyticsPhoneMmsDetails");
            yield return new TableColumn<AnalyticsActivityPhone, ListOfPairStringElement>(iconRcvMMSCol, phone => new ListOfPairStringElement(new[]
            {
                new PairStringElement(ResourceService.GetString("AnalyticsActivityReceivedMMSCount"), phone.ReceivedMMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityDraftMMSCount"), phone.DraftMMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityUnknownMMSCount"), phone.UnknownMMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivityTotalMMSCount"), phone.TotalMMSCount.ToString()),
                new PairStringElement(ResourceService.GetString("AnalyticsActivitySentMMSCount"), phone.SentMMSCount.ToString()),
            }));
        }

        /// <summary>
        /// Builds three single-row tables for one phone (contact and call counts, SMS counts, MMS
        /// counts) and stacks them vertically into one cell.
        /// </summary>
        static Stack ExtractDetails(AnalyticsActivityPhone phone)
        {
            var elements = new List<IElement>();
            var countTable = new Table<AnalyticsActivityPhone>(new ITableColumn[]
			{
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("Model_Contact"), p => new StringElement(StringHelper.GetStringForReport(p.ContactNames)), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityIncomingCount"), p => new StringElement(p.IncomingCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityOutgoingCount"), p => new StringElement(p.OutgoingCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityMissedCount"), p => new StringElement(p.MissedCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityUnknownCount"), p => new StringElement(p.UnknownCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityTotalCallsCount"), p => new StringElement(p.TotalCallsCount.ToString()), 70),
			})
			{
				// Each nested table sets IsRegularHeader, so all three are built with the same
				// header setting.
				IsRegularHeader = true
			};

            var smsTable = new Table<AnalyticsActivityPhone>(new ITableColumn[]
			{
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivitySentSMSCount"), p => new StringElement(p.SentSMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityReceivedSMSCount"), p => new StringElement(p.ReceivedSMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityDraftSMSCount"), p => new StringElement(p.DraftSMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityUnknownSMSCount"), p => new StringElement(p.UnknownSMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityTotalSMSCount"), p => new StringElement(p.TotalSMSCount.ToString()), 70),
                new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivitySentMMSCount"), p => new StringElement(p.SentMMSCount.ToString()), 70)
            })
			{
				IsRegularHeader = true
			};

            var mmsTable = new Table<AnalyticsActivityPhone>(new ITableColumn[]
			{
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityReceivedMMSCount"), p => new StringElement(p.ReceivedMMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityDraftMMSCount"), p => new StringElement(p.DraftMMSCount.ToString()), 70),
				new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityUnknownMMSCount"), p => new StringElement(p.UnknownMMSCount.ToString()), 70),
                new TableColumn<AnalyticsActivityPhone, StringElement>(ResourceService.GetString("AnalyticsActivityTotalMMSCount"), p => new StringElement(p.TotalMMSCount.ToString()), 70)
			})
			{
				IsRegularHeader = true
			};

            // Each table is generated from a one-item array, which gives exactly one data row for
            // this phone.
            var countTableElement = countTable.Generate(new[] { phone }, false);
            var smsTableElement = smsTable.Generate(new[] { phone }, false);
            var mmsTableElement = mmsTable.Generate(new[] { phone }, false);

            // The flag is set on all three generated tables before they are stacked.
            countTableElement.ReturnReportPdfElement = true;
            smsTableElement.ReturnReportPdfElement = true;
            mmsTableElement.ReturnReportPdfElement = true;

            elements.AddRange(new IElement[] { countTableElement, smsTableElement, mmsTableElement });
            return new Stack(Stack.OrientationType.Vertical, elements.ToArray());
        }
    }
}
