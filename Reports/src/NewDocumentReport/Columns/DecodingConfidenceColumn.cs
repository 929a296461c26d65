/*
 * Table column that shows a model's decoding confidence as centered, localized text under a
 * localized header.
 */
using Common.Resources;
using Data.Models;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;
using Data.Files;

namespace Reports.NewDocumentReport.Columns
{
    class DecodingConfidenceColumn : TableColumn<Model, IElement>
    {
        public const int WIDTH = 90;
        /// <summary>
        /// A width of 0, the default, means WIDTH, which is 90; any other value is used as given.
        /// </summary>
        public DecodingConfidenceColumn(double width = 0)
            : base(ResourceService.GetString("DecodingConfidence_D"), (m => GetElement(m.DecodingConfidence)), width == 0 ? WIDTH : width, CellAlignment.Center)
        {
            
        }

        /// <summary>
        /// Public and static, so it can also turn a DecodingConfidence value into a cell outside
        /// this column.
        /// </summary>
        public static IElement GetElement(DecodingConfidence decodingConfidence)
        {
            var decodingConfidenceString = decodingConfidence.ToLocalizedString();
            return new StringElement(decodingConfidenceString);
        }
    }
}
