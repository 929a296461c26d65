/*
 * Defines the cookie report table: a row counter, then name, value, domain and path, then
 * creation, expiry and last-access times, and finally the deleted state. Reorder sorts the rows
 * newest creation time first. The ModelTable attribute ties this class to the Cookie model.
 * GetColumns yields its columns lazily, so Report and StartIndex are read when a caller enumerates
 * them.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Utils;
using Common.Resources;
using Reports.NewDocumentReport.Generators.Tables;

#endregion

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof (Cookie))]
    internal class CookieTable : ModelTable<Cookie>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // Numbering starts at StartIndex, so tables split over several parts can keep
            // counting.
            yield return new CounterColumn(StartIndex);
            yield return
                new Generators.Tables.TableColumn<Cookie, StringElement>(
                    ResourceService.GetString("GlobalName"),
                    i => new StringElement(i.Name), 120);
            yield return
                new Generators.Tables.TableColumn<Cookie, StringElement>(
                    ResourceService.GetString("GlobalValue"),
                    i => new StringElement(i.Value), 0);
            yield return
                new Generators.Tables.TableColumn<Cookie, StringElement>(
                    ResourceService.GetString("CookieDomain"),
                    i => new StringElement(i.Domain), 120);
            yield return
                new Generators.Tables.TableColumn<Cookie, StringElement>(
                    ResourceService.GetString("GlobalPath"),
                    i => new StringElement(i.Path), 120);

            // Each timestamp column reads .Value from the cookie's time field and shows it over
            // two lines.
            yield return
                new Generators.Tables.TableColumn<Cookie, TwoLinesTimeStampElement>(
                    ResourceService.GetString("DataModelsCookieCreationTime"),
                    (Cookie i) => new TwoLinesTimeStampElement(i.CreationTime.Value), 120);
            yield return
                new Generators.Tables.TableColumn<Cookie, TwoLinesTimeStampElement>(
                    ResourceService.GetString("CookieExpiry"),
                    (Cookie i) => new TwoLinesTimeStampElement(i.Expiry.Value), 120);
            yield return
                new Generators.Tables.TableColumn<Cookie, TwoLinesTimeStampElement>(
                    ResourceService.GetString("GlobalAccessed"),
                    (Cookie i) => new TwoLinesTimeStampElement(i.LastAccessTime.Value), 120);

            // The full deleted state is shown when no report is attached or when the report asks
            // for it.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<Cookie> Reorder(IEnumerable<Cookie> items)
        {
            // Sorts by the CreationTime field, newest first; OrderByDescending is stable, so
            // cookies with equal times keep their input order.
            return items.OrderByDescending(i => i.CreationTime);
        }
    }
}
