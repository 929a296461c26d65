/*
 * Defines a worksheet of email analytics for a single account: the sheet is created with an
 * account name, and only emails whose Account equals that name become rows. Items come from the
 * first active AnalyticsActivityEmail group and are ordered by total count, highest first. Each
 * row has the address, contact information, per-folder counts and a bookmark note, in the same
 * order as the columns. The title includes the account name, or a localized "uncategorized" label
 * when the name is empty.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Resources;

    using Data.Analytics;
    using Data.Models;

    using Reports.NewDocumentReport.Utils;
    using Reports.NewExcelReport.Infra;

    using ReportBase.ReportSet;

    [ModelTable(typeof(AnalyticsActivityEmail))]
    internal class AnalyticsEmailsSheet : ModelSheet<AnalyticsActivityEmail>
    {
        /// <summary>
        /// Fixed at construction; it filters the rows and forms part of the title, so one sheet
        /// instance is needed per account.
        /// </summary>
        public string AccountName { get; private set; }

        public AnalyticsEmailsSheet(string accountName)
        {
            AccountName = accountName;
        }

        /// <summary>
        /// Returns the first active group of AnalyticsActivityEmail items, or null when the set has
        /// none.
        /// </summary>
        public override System.Func<Set, IEnumerable<AnalyticsActivityEmail>> ExtractionFunction
        {
            get
            {
                return @set => @set
                     .ActiveGroups
                     .OfType<ReportBase.ReportSet.SetGroup<AnalyticsActivityEmail>>()
                     .FirstOrDefault();
            }
        }

        public override IEnumerable<AnalyticsActivityEmail> DefaultOrder(IEnumerable<AnalyticsActivityEmail> items)
        {
            return items.OrderByDescending(x => x.TotalCount);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalEmail"));
            
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityInContacts"));
            // Filled from the email's contact names, formatted by GetStringForReport.
            yield return new StringColumn(ResourceService.GetString("Model_Contact"));    
            
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityTotalCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityIncomingCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivitySentCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityDraftCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityUnknownCount"));
            yield return new StringColumn(ResourceService.GetString("AnalyticsActivityCalendarCount"));

            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            // The comparison is exact string equality, so a sheet built with a null name only
            // takes emails whose Account is also null.
            var emails = GetItemsFromSet(set).Where(a => a.Account == AccountName);

            foreach (var email in emails)
            {
                var row = new ModelRow();
               row.AddCells(
                     new StringCellValue(email.Email),
                     new StringCellValue(email.InContacts)
               );
                // This cell comes between the in-contacts cell and the counts, matching the
                // Model_Contact column header.
                row.AddCell(new StringCellValue(email.ContactNames.GetStringForReport()));    
               
                row.AddCells(
                     new StringCellValue(email.TotalCount),
                     new StringCellValue(email.IncomingCount),
                     new StringCellValue(email.SentCount),
                     new StringCellValue(email.DraftCount),
                     new StringCellValue(email.UnknownCount),
                     new StringCellValue(email.CalendarCount),
                     new EntityBookmarkInfoCellValue(email)
                );
               
               yield return row;
            }
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            // Returns true for every set without looking at its groups or at this account's
            // emails.
            return true;
        }

        public override string Title
        {
            get
            {
                // For account "work" the title reads as the localized emails label followed by "
                // (work)"; a null or empty name uses the uncategorized label instead.
                var profileName = string.IsNullOrEmpty(AccountName) ? ResourceService.GetString("DataModelsUncategorized") : AccountName;

                return ResourceService.GetString("AnalyticsEmails") + " (" + profileName + ")";
            }
        }
    }
}
