/*
 * Renders a centered thumbnail cell for an exported file, with the image linked to the file
 * itself. Each path is taken from the ExportedNode when set, otherwise from Helper lookups by node
 * Id, otherwise left empty.
 */
using ReportBase.ReportSet.SaveLinksHelper;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Tables;
using ReportBase;
using Common.Resources;

namespace Reports.NewDocumentReport.Structure
{
    class DataFileThumbColumn : Generators.Tables.TableColumn<ExportedNode, IElement>
    {
        public DataFileThumbColumn(double size)
            : base(ResourceService.GetString("DataFilesThumbnail"), GetValue, size, CellAlignment.Center)
        { }

        private static IElement GetValue(ExportedNode file)
        {
            string path;
            if (string.IsNullOrEmpty(file.RelativePath))
            {
                // Falls back to the second tuple item of the Helper path lookup, or an empty link
                // when the lookup returns null.
                var pathTuple = Helper.GetPath(file.Node.Id);
                path = pathTuple == null ? "" : pathTuple.Item2;
            }
            else
                path = file.RelativePath;

            // The lookup runs for every file. Its result is used only where the node lacks a
            // thumbnail path or saved path.
            var gplTuple = Helper.GetThumbnailPath(file.Node.Id);
            var tPath = string.IsNullOrEmpty(file.ThumbnailPath) ? (gplTuple == null ? "" : gplTuple.Item2) : file.ThumbnailPath;
            // The tuple is read in reverse order compared with the line above: Item1 supplies the
            // saved path and Item2 the thumbnail path.
            var tSavedPath = string.IsNullOrEmpty(file.ThumbnailSavedPath) ? (gplTuple == null ? "" : gplTuple.Item1) : file.ThumbnailSavedPath;
            return new ExternalReference(new ImageSrc(tPath, tSavedPath, 0, 0), path, true);
        }
    }
}
