/*
 * Produces the report section for the project's images: a caption with their count, a notice
 * describing the overall hash verification state, and a table of the images sorted by name. Each
 * table row shows the image name with a per-image verification badge, plus path, size and hash
 * pairs. The constructor registers three icons in the shared IconRepo under string keys, and the
 * icon elements built later refer to them only by those keys. Both HasData and the early exit in
 * GenerateInternal skip the section when the store holds no images. GetVerificationStatus takes
 * the overall state from VerifiedImagesViewModel and maps its icon type and state to an icon key
 * and localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Resources;
using Data.Files;
using ReportBase;
using Image = Data.Files.Image;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;

using WPFComponents.DataDisplay.ExtractionData;

namespace Reports.NewDocumentReport.Structure
{
    class ImagesGenerator : Generator<Image>
    {
        /// <summary>
        /// Keys used both to register the icons in IconRepo and to select them in IconElement.
        /// </summary>
        private const string VERIFIEID_GOOD = "verified-good";
        private const string VERIFIEID_INFO = "verified-info";
        private const string VERIFIEID_BAD = "verified-bad";

        /// <summary>
        /// Set by GetVerificationStatus, and true only when the overall state is
        /// OrignoalHashExsitsButNotCalculated.
        /// </summary>
        private bool _passedVerification;

        /// <summary>
        /// Every construction adds the same three keyed icons to the shared IconRepo instance.
        /// </summary>
        public ImagesGenerator()
        {
            IconRepo.Instance.Add(new Icon(VERIFIEID_BAD, ReportResource.red));
            IconRepo.Instance.Add(new Icon(VERIFIEID_GOOD, ReportResource.green));
            IconRepo.Instance.Add(new Icon(VERIFIEID_INFO, ReportResource.notice));
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            return report.Set.Project.DataStore.Images.Any();
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var images = documentReport.Set.Project.DataStore.Images;

            // Repeats the HasData check, so calling GenerateInternal on an empty store yields
            // nothing instead of an empty caption and table.
            if (!images.Any())
            {
                yield break;
            }

            yield return new Caption(ResourceService.GetString("WPFComponentsExtractionDataImagesResultsWindowTitle"), images.Count);

            yield return GetVerificationStatus(images);

            // Columns are a running counter, the name with its badge at width 150, and a pair grid
            // of details.
            var table = new Table<Image>(
                new CounterColumn(),
                new TableColumn<Image, Stack>(
                    ResourceService.GetString("GlobalName"),
                    i => new Stack(Stack.OrientationType.Vertical,
                        new Strong(i.Name),
                        GetVerificationBadge(i)
                    ),
                    150
                ),
                new TableColumn<Image, PairGrid>(
                    ResourceService.GetString("GlobalInfo"),
                    i => new PairGrid(GetPairs(i))
                )
            );
            // Rows are ordered by image name, and each row is numbered by the counter column in
            // that order.
            yield return table.Generate(images.OrderBy(i => i.Name));
        }

        private IElement GetVerificationBadge(Image image)
        {
            switch (image.VerificationState)
            {
                case VerificationState.Verified:
                    return new IconElement(
                        new StringElement(ResourceService.GetString("WPFComponentsImagesResultsWindowVerified")),
                        VERIFIEID_GOOD);
                case VerificationState.BadVerfication:
                    return new IconElement(
                        new StringElement(ResourceService.GetString("WPFComponentsImagesResultsWindowBadVerficiation")),
                        VERIFIEID_BAD);
                // Any state other than Verified or BadVerfication shows no badge under the name.
                default: return null;
            }
        }

        private IEnumerable<IPair> GetPairs(Image image)
        {
            yield return new Pair(ResourceService.GetString("GlobalPath"), image.File);
            // Size is shown as the plain length of the image's Memory, with no unit formatting.
            yield return new Pair(ResourceService.GetString("PresentationDataBindingDataFilesSize"), image.Memory.Length.ToString());

            foreach (var hash in image.ImageHashes)
            {
                // Each hash is labelled with its hash function and shows the calculated value,
                // falling back to the source value when the calculated one is null.
                yield return new Pair(hash.HashFunc.ToString(), hash.CalculatedHashValue ?? hash.SourceHashValue);
            }
        }

        private IElement GetVerificationStatus(Data.Store.ImageCollection images)
        {
            // The view model reduces the whole collection to a single verification state and icon
            // type.
            var verifiedImagesViewModel = new VerifiedImagesViewModel(images);

            var icon = GetVerificationIcon(verifiedImagesViewModel.Icon);
            _passedVerification = verifiedImagesViewModel.VerificationState ==
                                  VerificationState.OrignoalHashExsitsButNotCalculated;

            var text = "";

            switch (verifiedImagesViewModel.VerificationState)
            {
                case VerificationState.Verified:
                    text = ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlVerifiedText");
                    break;
                case VerificationState.OrignoalHashExsitsButNotCalculated:
                    text = ResourceService.GetString(
                        "ReportsNewDocumentReportStructureHoldsDataButNotCalculatedText");
                    break;
                case VerificationState.NoSourceValues:
                    text =
                        ResourceService.GetString(
                            "WPFComponentsExtractionDataExtractionDataControlNoSourceValuesText");
                    break;
                case VerificationState.HasCalculatedHashValueButNoSource:
                    text =
                        ResourceService.GetString(
                            "WPFComponentsExtractionDataExtractionDataControlCalculatedNoSourceValuesText");
                    break;
                case VerificationState.FailedCalculatingHashValue:
                    text =
                        ResourceService.GetString(
                            "WPFComponentsExtractionDataExtractionDataControlFailureInCalculationText");
                    break;
                case VerificationState.BadVerfication:
                    text =
                        ResourceService.GetString(
                            "WPFComponentsExtractionDataExtractionDataControlBadVerificationText");
                    break;
                // An unlisted state still produces a warning box with an icon, but with empty
                // text.
                default:
                    text = "";
                    break;
            }

            return new Warning(new IconElement(new StringElement(text), icon));
        }

        private string GetVerificationIcon(VerifiedImagesViewModel.IconType icon)
        {
            switch (icon)
            {
                case VerifiedImagesViewModel.IconType.Green:
                   return VERIFIEID_GOOD;
                case VerifiedImagesViewModel.IconType.Yellow:
                    return VERIFIEID_INFO;
                case VerifiedImagesViewModel.IconType.Red:
                    return VERIFIEID_BAD;
                default:
                    // An unlisted icon type throws, and nothing in this class catches it, so the
                    // exception leaves GenerateInternal while the section is being enumerated.
                    throw new ArgumentOutOfRangeException("icon");
            }
        }
    }
}
