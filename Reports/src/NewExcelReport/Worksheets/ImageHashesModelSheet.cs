/*
 * Builds a worksheet of image hash checks, with one row per hash rather than per image. Each row
 * shows the image name, hash function, source and calculated hash values, and verification status.
 * Images are read from the project's data store rather than from the set's own items, and
 * DefaultOrder keeps their order unchanged. The sheet reports no content when it was built for
 * export or when no image holds any hash.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Files;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(Image))]
    public class ImageHashesModelSheet : ModelSheet<Image>
    {
        /// <summary>
        /// Set only through the constructor; when true, HasContent returns false whatever the
        /// images hold.
        /// </summary>
        private readonly bool _isExport;

        public ImageHashesModelSheet(bool isExport = false)
        {
            _isExport = isExport;
        }

        public override System.Func<Set, IEnumerable<Image>> ExtractionFunction
        {
            get { return set => set.Project.DataStore.Images; }
        }

        public override IEnumerable<Image> DefaultOrder(IEnumerable<Image> items)
        {
            return items;
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalImage"));
            yield return new StringColumn(ResourceService.GetString("WPFComponentsExtractionDataImagesResultsWindowHashFunction"));
            yield return new StringColumn(ResourceService.GetString("WPFComponentsExtractionDataImagesResultsWindowSourceHashValue"));
            yield return new StringColumn(ResourceService.GetString("WPFComponentsExtractionDataImagesResultsWindowCalculatedHashValue"));
            yield return new StringColumn(ResourceService.GetString("ReportTemplateState"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            foreach (var image in items)
            {
                var imageName = image.Name;
                // An image with no hashes adds no rows, though it is still iterated.
                foreach (var hash in image.ImageHashes)
                {
                    var row = new ModelRow(hash);
                    row.AddCells(new StringCellValue(imageName), new StringCellValue(hash.HashFunc.ToString()),
                                 new StringCellValue(hash.SourceHashValue), new StringCellValue(hash.CalculatedHashValue),
                                 new StringCellValue(hash.VerificationStatus.ToString()));
                    yield return row;
                }
            }
        }

        public override bool HasContent(Set set)
        {
            // Sums hash counts over all images. For example, images with 2 and 0 hashes give 2, so
            // the sheet has content and GetRows yields two rows.
            return !_isExport && set.Project.DataStore.Images.Sum(image => image.ImageHashes.Count) > 0;
        }

        public override string Title
        {
            get { return ResourceService.GetString("GlobalImageHashes"); }
        }
    }
}
