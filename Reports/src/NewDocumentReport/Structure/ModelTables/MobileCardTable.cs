/*
 * Renders mobile cards as report rows of three grouped cells (general info, dates and other
 * details), plus a counter and deleted state, newest purchase first. Each cell builder is a static
 * function of one card and leaves out what the card lacks. Pairs marked HideIfEmpty drop blank
 * values, the date cell lists only the timestamps that are present, and the details cell collapses
 * to an empty element when nothing is known.
 */
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    /// <summary>
    /// Table for printing Mobile Card data.
    /// </summary>
    [ModelTable(typeof(MobileCard))]
    internal class MobileCardTable : ModelTable<MobileCard>
    {

        #region ModelTable Members
        /// <summary>
        /// The method returns to a template a collection of columns for an output table.
        /// </summary>
        /// <param name="title">
        /// Title of the document.
        /// </param>
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            // The general info cell is always a list of caption/value pairs. The other two cells
            // may be a composite element or an empty placeholder, hence the IElement column type.
            yield return new TableColumn<MobileCard, ListOfPairStringElement>(Common.Resources.ResourceService.GetString("MobileCardReportCardInfo"), GetGeneralInfoColumn);
            yield return new TableColumn<MobileCard, IElement>(Common.Resources.ResourceService.GetString("MobileCardReportDateTimeInfo"), GetDateTimeColumn);
            yield return new TableColumn<MobileCard, IElement>(Common.Resources.ResourceService.GetString("MobileCardReportOtherDetails"), GetDetails);
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        /// <summary>
        /// Sorts the collection of items.
        /// </summary>
        /// <param name="items">
        /// Source collection of items.
        /// </param>
        public override IEnumerable<MobileCard> Reorder(IEnumerable<MobileCard> items)
        {
            return items.OrderByDescending(i => i.PurchaseTime.Value);
        }
        #endregion

        private static ListOfPairStringElement GetGeneralInfoColumn(MobileCard card)
        {
            // Name, description and organization disappear when blank; source is always shown. The
            // organization text is its name, followed by the position in parentheses when one
            // exists, or an empty string when the card has no organization.
            var generalInfoElements = new ListOfPairStringElement
            {
                new PairStringElement(Common.Resources.ResourceService.GetString("GlobalName"), card.Name)   {HideIfEmpty = true},
                new PairStringElement(Common.Resources.ResourceService.GetString("GlobalDescription"), card.Description)   {HideIfEmpty = true},
                new PairStringElement(Common.Resources.ResourceService.GetString("MobileCardOrganization"), card.Organization.HasContent ? string.Format("{0} {1}", card.Organization.Value.Name, card.Organization.Value.Position.HasContent ? string.Format(" ({0})", card.Organization.Value.Position) : "") : "", card.Organization ) {HideIfEmpty = true},
                new PairStringElement(Common.Resources.ResourceService.GetString("GlobalSource"), card.Source)
            };

            return generalInfoElements;
        }

        private static IElement GetDateTimeColumn(MobileCard card)
        {
            var dateTimeElements = new List<IElement>();

            // The timestamps are checked in a fixed order: purchase, modify, activation,
            // expiration. Each one present adds a bold caption and then a two-line timestamp, so a
            // card with only purchase and expiration times yields four stacked elements.
            if (card.PurchaseTime.HasContent)
            {
                dateTimeElements.Add(new Strong(Common.Resources.ResourceService.GetString("MobileCardPurchaseTime") + ":"));
                dateTimeElements.Add(new TwoLinesTimeStampElement(card.PurchaseTime.Value));
            }

            if (card.ModifyTime.HasContent)
            {
                dateTimeElements.Add(new Strong(Common.Resources.ResourceService.GetString("MobileCardModifyTime") + ":"));
                dateTimeElements.Add(new TwoLinesTimeStampElement(card.ModifyTime.Value));
            }

            if (card.ActivationTime.HasContent)
            {
                dateTimeElements.Add(new Strong(Common.Resources.ResourceService.GetString("MobileCardActivationTime") + ":"));
                dateTimeElements.Add(new TwoLinesTimeStampElement(card.ActivationTime.Value));
            }

            if (card.ExpirationTime.HasContent)
            {
                dateTimeElements.Add(new Strong(Common.Resources.ResourceService.GetString("MobileCardExpirationTime") + ":"));
                dateTimeElements.Add(new TwoLinesTimeStampElement(card.ExpirationTime.Value));
            }

            // With no timestamps at all, an empty line is returned instead of an empty stack.
            return dateTimeElements.Any() ? new Stack(dateTimeElements.ToArray()) : StructureHelper.GetEmptyLine();
        }

        private static IElement GetDetails(MobileCard card)
        {
            var type = card.Type.Value.ToLocalizedString();
            // Barcode and details fall back to an empty string and null so the emptiness test
            // below can check every part alike.
            var barcode = card.Barcode.HasContent ? card.Barcode.ToString() : "";
            var details = card.Details.HasContent ? card.Details.Select(d => d.Value) : null;

            // Only when type, barcode, position and details are all missing is the cell reduced to
            // an empty element; otherwise blank pairs hide themselves.
            if (string.IsNullOrEmpty(type) && string.IsNullOrEmpty(barcode) && !card.Position.HasContent && details == null)
                return StringElement.Empty;

            ListOfPairStringElement detailsElements = new ListOfPairStringElement
                                                      {
                                                          new PairStringElement(Common.Resources.ResourceService.GetString("GlobalType"), type)   {HideIfEmpty = true},
                                                          new PairStringElement(Common.Resources.ResourceService.GetString("MobileCardBarcode"), barcode)  {HideIfEmpty = true},
                                                          new PairStringElement(Common.Resources.ResourceService.GetString("GlobalDetails"), details) {HideIfEmpty = true, CaptionAsTitle = true}
                                                      };

            if (card.Position.HasContent)
            {
                // Link coordinates use the invariant culture so the decimal separator is always a
                // period. Under a comma-decimal culture, 55.75 would become 55,75 and clash with
                // the comma that separates latitude from longitude in the query.
                var link = string.Format("http://maps.google.com/maps?q={0},{1}",
                                         card.Position.Value.Latitude.Value.ToString(CultureInfo.InvariantCulture),
                                         card.Position.Value.Longitude.Value.ToString(CultureInfo.InvariantCulture)
                                        );

                // The shown text formats the coordinate fields themselves without the invariant
                // culture, while the link target carries the query.
                var positionString = string.Format("({0}, {1})", card.Position.Value.Latitude, card.Position.Value.Longitude);
                detailsElements.Add(new PairStringElement(Common.Resources.ResourceService.GetString("LocationPosition"), positionString)
                {
                    LinkTargets = new string[] { link }
                });
            }
            

            // Position, when present, comes last, after type, barcode and details.
            return detailsElements;
        }
    }
}
