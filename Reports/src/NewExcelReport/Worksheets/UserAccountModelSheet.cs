/*
 * Builds the user-account worksheet, ordered by name. It has eleven fixed columns plus one link
 * column per photo slot. The number of slots is the largest photo count among all accounts, and
 * HasContent computes it. HasContent must therefore run before GetColumns, or no photo columns are
 * declared. Each row has the fixed cells followed by one cell per photo of that account: a
 * hyperlink when a saved path exists, otherwise an empty cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models.ContactModels;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(UserAccount))]
    public class UserAccountModelSheet : ModelSheet<UserAccount>
    {
        /// <summary>
        /// Stays 0 until HasContent finds account data.
        /// </summary>
        private int _photoCount;
        public override Func<Set, IEnumerable<UserAccount>> ExtractionFunction
        {
            get { return s => s.Get<UserAccount>(); }
        }
        public override IEnumerable<UserAccount> DefaultOrder(IEnumerable<UserAccount> items)
        {
            return items.OrderBy(i => i.Name.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            var columns = new List<IModelColumn>
                {
                    new StringColumn(ResourceService.GetString("GlobalUsername")),
                    new StringColumn(ResourceService.GetString("GlobalPassword")),
                    new StringColumn(ResourceService.GetString("UserAccountServiceType")),
                    new StringColumn(ResourceService.GetString("UserAccountAccountName")),
                    new StringColumn(ResourceService.GetString("UserAccountServerAddress")),
                    new StringColumn(ResourceService.GetString("ContactEntries")),
                    new StringColumn(ResourceService.GetString("ContactNotes")),
                    new StringColumn(ResourceService.GetString("ContactOrganizations")),
                    new StringColumn(ResourceService.GetString("ContactAddresses")),
                    new StringColumn(ResourceService.GetString("GlobalDeleted")),
                    new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"))
                };

            // Link columns are numbered from 1; a maximum of 3 photos gives the localized link
            // label with #1, #2 and #3.
            for (var i = 1; i <= _photoCount; i++)
                columns.Add(new StringColumn(string.Format("{0} #{1}", ResourceService.GetString("ReportTemplateLink"), i)));

            return columns;
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var accounts = GetItemsFromSet(set);

            foreach (var account in accounts)
            {
                var row = new ModelRow(account);

                // These cells line up by position with the eleven fixed columns declared in
                // GetColumns.
                row.AddCells(
                    new StringCellValue(account.Username),
                    new StringCellValue(account.Password),
                    new StringCellValue(account.ServiceType),
                    new StringCellValue(account.Name),
                    new StringCellValue(account.ServerAddress),
                    new ContactEntriesCellValue(account.Entries),
                    account.Notes.GetNotesValue(),
                    new OrganizationsCellValue(account.Organizations),
                    new StreetAddressCellValue(account.Addresses),
                    new DeletedStateCellValue(account.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(account)
                    );

                // An account with fewer photos than the maximum gets fewer cells, so its trailing
                // link columns stay empty. The empty cell in the else branch keeps the following
                // photos in their own columns.
                foreach (var photo in account.Photos)
                {
                    // Item2 of the returned tuple is used both as the hyperlink target and as the
                    // source of the displayed file name.
                    var paths = ReportBase.ReportSet.SaveLinksHelper.Helper.GetPath(photo.Id);
                    if (paths != null) // got all the info, now continue
                    {
                        var fileName = Path.GetFileName(paths.Item2); // extract the file name
                        var filePath = paths.Item2; // full original path
                        row.AddCells(new HyperlinkCellValue(fileName, filePath)); // format the cell value
                    }
                    else
                    { // no file saved - so no link
                        row.AddCells(StringCellValue.Empty);
                    }
                }

                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            var hasData = set.HasData<UserAccount>();

            // Max is only called when data exists, since Max over an empty sequence throws. This
            // call enumerates the set's accounts separately from GetRows.
            if (hasData)
                _photoCount = set.Get<UserAccount>().Max(i => i.Photos.Count);

            return hasData;
        }

        public override string Title
        {
            get { return ResourceService.GetString("DataModelsUserAccountPlural"); }
        }
    }
}
