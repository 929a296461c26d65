/*
 * Builds the table column that shows each model's deleted state. The column header is a localized
 * "deleted" label and cells are centered. Each row's cell comes from passing the model's Deleted
 * value to GetDeletedElement. In compact mode only deleted rows show anything; full mode names
 * every state in its own color.
 */
namespace Reports.NewDocumentReport.Columns
{
    using System.Drawing;

    using Common.Resources;

    using Data.Files;
    using Data.Models;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Strings;
    using Reports.NewDocumentReport.Elements.Tables;
    using Reports.NewDocumentReport.Generators.Tables;

    public class DeletedColumn : TableColumn<Model, IElement>
    {
        public const int WIDTH = 65;

        public DeletedColumn() : this(false)
        {
        }

        public DeletedColumn(bool showFullState) : this(showFullState, WIDTH)
        {
        }

        /// <summary>
        /// The selector lambda captures showFullState, so one column instance renders all of its
        /// rows in the same mode.
        /// </summary>
        public DeletedColumn(bool showFullState, double width)
            : base(ResourceService.GetString("GlobalDeleted"), m => GetDeletedElement(m.Deleted, showFullState), width, CellAlignment.Center)
        {
        }

        /// <summary>
        /// In full mode, Deleted gives red text, Intact green and None gray, each with its own
        /// localized word. Any other value leaves the text empty and colors it gray. In compact
        /// mode Deleted gives a red localized "yes" and every other state gives
        /// StringElement.Empty, so intact rows stay blank.
        /// </summary>
        public static IElement GetDeletedElement(DeletedState state, bool showFullState)
        {
            if (showFullState)
            {
                var str = string.Empty;

                switch (state)
                {
                    case DeletedState.Deleted:
                        str = ResourceService.GetString("ReportsNewDocumentReportColumnsdeleted");
                        break;
                    case DeletedState.Intact:
                        str = ResourceService.GetString("ReportsNewDocumentReportColumnsintact");
                        break;
                    case DeletedState.None:
                        str = ResourceService.GetString("ReportsNewDocumentReportColumnsunknown");
                        break;
                }

                return new StringElement(str) { Color = state == DeletedState.Deleted ? Color.Red : state == DeletedState.Intact ? Color.Green : Color.Gray };
            }
            
            if (state == DeletedState.Deleted)
            {
                return new StringElement(ResourceService.GetString("GlobalYes")) { Color = Color.Red };
            }

            return StringElement.Empty;
        }
    }
}
