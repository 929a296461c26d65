/*
 * Builds the mobile-card sheet, sorted by purchase time with the newest first. GetColumns declares
 * thirteen columns, and GetRows fills each card's row with thirteen cells in the same order. The
 * cells cover the name, organization, four UTC times, a map link for the position, the localized
 * type, details, barcode, source, deleted state and bookmark note. Optional fields become empty
 * cells so that later cells stay under the right headers.
 */
namespace Reports.NewExcelReport.Worksheets
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Common.Resources;

    using Data.Models;

    using Reports.NewExcelReport.Infra;
    using Reports.Utils;

    [ModelTable(typeof(MobileCard))]
    public class MobileCardModelSheet : ModelSheet<MobileCard>
    {
        public override System.Func<ReportBase.ReportSet.Set, System.Collections.Generic.IEnumerable<MobileCard>> ExtractionFunction
        {
            get
            {
                return set => set.Get<MobileCard>();
            }
        }

        public override System.Collections.Generic.IEnumerable<MobileCard> DefaultOrder(System.Collections.Generic.IEnumerable<MobileCard> items)
        {
            // Sorting reads PurchaseTime.Value on every card, so each card is expected to carry a
            // purchase time.
            return items.OrderByDescending(i => i.PurchaseTime.Value);
        }

        public override System.Collections.Generic.IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("MobileCardOrganization"));
            yield return new DateTimeColumn(ResourceService.GetString("MobileCardPurchaseTime"));
            yield return new DateTimeColumn(ResourceService.GetString("MobileCardModifyTime"));
            yield return new DateTimeColumn(ResourceService.GetString("MobileCardActivationTime"));
            yield return new DateTimeColumn(ResourceService.GetString("MobileCardExpirationTime"));
            yield return new StringColumn(ResourceService.GetString("LocationPosition"));
            yield return new StringColumn(ResourceService.GetString("GlobalType"));
            yield return new StringColumn(ResourceService.GetString("GlobalDetails"));
            yield return new StringColumn(ResourceService.GetString("MobileCardBarcode"));
            yield return new StringColumn(ResourceService.GetString("GlobalSource"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(ReportBase.ReportSet.Set set)
        {
            var cards = GetItemsFromSet(set);

            // Cards are read lazily, one row per card, because GetRows is an iterator.
            foreach (var card in cards)
            {
                var row = new ModelRow(card);

                ICellValue linkValue;
                // Without a position, an empty cell still fills the position column so the
                // remaining cells do not shift left.
                if (card.Position.HasContent)
                {
                    // Latitude and longitude go into the Google Maps query string as a
                    // comma-separated pair.
                    const string GoogleUrl = "http://maps.google.com/maps?q={0},{1}";
                    // The URL uses invariant culture so the decimal separator is always a dot. For
                    // example, latitude 48.85 and longitude 2.35 give "q=48.85,2.35" even under a
                    // culture that writes "48,85".
                    var url = string.Format(
                        GoogleUrl,
                        card.Position.Value.Latitude.Value.ToString(CultureInfo.InvariantCulture),
                        card.Position.Value.Longitude.Value.ToString(CultureInfo.InvariantCulture));
                    // The visible text formats the values without a fixed culture, giving for
                    // example "(48.85, 2.35)". Only the URL is culture-independent.
                    var text = string.Format("({0}, {1})", card.Position.Value.Latitude, card.Position.Value.Longitude);
                    linkValue = new HyperlinkCellValue(text, url);
                }
                else
                {
                    linkValue = StringCellValue.Empty;
                }
                
                // The arguments must follow the GetColumns order exactly; adding or removing a
                // column means changing both lists.
                row.AddCells(
                    new StringCellValue(card.Name),
                    card.Organization.HasContent ? new OrganizationsCellValue(new[] { card.Organization.Value }) : StringCellValue.Empty,
                    new UtcCellValue(card.PurchaseTime.Value),
                    new UtcCellValue(card.ModifyTime.Value),
                    new UtcCellValue(card.ActivationTime.Value),
                    new UtcCellValue(card.ExpirationTime.Value),
                    linkValue,
                    new StringCellValue(EnumHelper.ToLocalizedString(card.Type.Value)),
                    new MultiFieldCellValue(card.Details, "\n"),
                    new StringCellValue(card.Barcode),
                    new StringCellValue(card.Source),
                    new DeletedStateCellValue(card.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(card));

                yield return row;
            }
        }

        public override bool HasContent(ReportBase.ReportSet.Set set)
        {
            return set.HasData<MobileCard>();
        }

        public override string Title
        {
            get
            {
                return ResourceService.GetString("DataModelsMobileCardPlural");
            }
        }
    }
}
