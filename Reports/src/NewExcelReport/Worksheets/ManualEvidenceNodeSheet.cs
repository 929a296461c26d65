/*
 * Builds one worksheet for a given manual evidence model type and media tag, listing the exported
 * file nodes added as manual evidence. The constructor fixes the project state, evidence type,
 * model type and media tag. ExtractionFunction and HasContent apply the same filter over the set's
 * active manual evidence groups: keep groups of the matching model type, flatten them, and keep
 * nodes whose file type equals the media tag. GetRows builds rows through AddDataFileRow, which
 * drops entries without a node. Title asks ManualEvidenceGroup for a name built from the
 * constructor values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Fields;
using Data.Models;
using Data.Store;
using Reports.NewExcelReport.Infra;
using Reports.Utils;
using ReportBase;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(ManualEvidenceExportedNode))]
    public class ManualEvidenceNodeSheet : ModelSheet<ManualEvidenceExportedNode>
    {
        /// <summary>
        /// Read only by Title, where it helps build the sheet name.
        /// </summary>
        private readonly ManualEvidenceType _evidenceType;
        /// <summary>
        /// Returned as the sheet's MediaTag, and compared with each entry's file type to decide
        /// which entries belong on this sheet.
        /// </summary>
        private readonly string _mediaTag;

        public ManualEvidenceNodeSheet(ProjectState projectState, ManualEvidenceType evidenceType, Type modelType, string mediaTag)
        {
            _mediaTag = mediaTag;
            _evidenceType = evidenceType;
            ModelType = modelType;
            ProjectState = projectState;
        }

        /// <summary>
        /// Set once in the constructor and compared with each group's ModelType in
        /// ExtractionFunction and HasContent.
        /// </summary>
        public Type ModelType { get; private set; }

        public ProjectState ProjectState { get; private set; }

        #region Overrides of ModelSheet<ManualEvidenceExportedNode>

        public override string MediaTag
        {
            get { return _mediaTag; }
        }

        public override Func<ReportBase.ReportSet.Set, IEnumerable<ManualEvidenceExportedNode>> ExtractionFunction
        {
            // Flattens every group of the matching model type into its entries, then filters on
            // file type. For example, two matching groups with three and two entries give at most
            // five items, minus any whose file type differs from the media tag.
            get { return set => set.ActiveManualEvidenceGroups.Where(i => i.ModelType == ModelType).SelectMany(g => g).Where(x => x.ManualEvidence.FileType == _mediaTag);}
        }

        public override IEnumerable<ManualEvidenceExportedNode> DefaultOrder(IEnumerable<ManualEvidenceExportedNode> items)
        {
            // Sorts by node name. Entries without a node get a null key, which OrderBy places
            // first; AddDataFileRow later drops them.
            return items.OrderBy(x => x.Node != null ? x.Node.Name : null);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalNote"));
            yield return new NumericColumn(ResourceService.GetString("PresentationDataBindingDataFilesSize"));
            yield return new StringColumn(ResourceService.GetString("GlobalPath"));            
            yield return new BigStringColumn(ResourceService.GetString("GlobalMetaData"));
            // The two hash headers are fixed text, not resource lookups.
            yield return new StringColumn("MD5");
            yield return new StringColumn("SHA256");
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"),
                                                     ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalModified"),
                                                   ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"),
                                                     ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalCreated"),
                                                   ResourceService.GetString("GlobalTime")));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalAccessed"),
                                                     ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("GlobalAccessed"),
                                                   ResourceService.GetString("GlobalTime")));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }
        
        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            var items = GetItemsFromSet(set);
            // The result of GetItemsFromSet is checked for null before it is enumerated, so a null
            // result yields no rows.
            if (items != null)
            {
                foreach (var i in items)
                {
                    // A null row means the entry had no node, so the sheet can have fewer rows
                    // than extracted entries.
                    var ri = AddDataFileRow(i);
                    if (ri != null)
                        yield return ri;
                }
            }
        }

        /// <summary>
        /// Returns null when the entry has no node. Otherwise it builds a row of fourteen cells
        /// that match the fourteen columns of GetColumns in order.
        /// </summary>
        private static ModelRow AddDataFileRow(ManualEvidenceExportedNode i)
        {
            if (i.Node == null)
                return null;

            // The row and its bookmark cell are tied to the node itself, not to the entry that
            // wraps it.
            var row = new ModelRow(i.Node);
            List<CellRichTextStyle> tooltip = null;
            // MetadataToString runs only when metadata exists; it fills tooltip, which becomes the
            // metadata cell's text styles. Without metadata the cell text is empty and tooltip
            // stays null.
            var metaData = i.Node.MetaData != null
                               ? AbstractDataFilesSheet.MetadataToString(i.Node.MetaData, out tooltip)
                               : "";
            // The name cell links to SavedPath. A null name, saved path, absolute path or hash
            // falls back to an empty string. Each of the three timestamps fills a date cell and a
            // time cell, in the same pairs as the headers.
            row.AddCells(
                new HyperlinkCellValue(i.Node.Name ?? "", i.SavedPath ?? ""),
                new StringCellValue(i.ManualEvidence.Note),
                new NumericCellValue(i.Node.Size),                
                new StringCellValue(i.Node.AbsolutePath ?? ""),
                new StringCellValue(metaData) { TextStyles = tooltip },
                new StringCellValue(i.MD5Hash ?? ""),
                new StringCellValue(i.SHA256Hash ?? ""),
                new RealDateTimeCellValue(i.Node.ModifyTime),
                new UtcCellValue(i.Node.ModifyTime), 
                new RealDateTimeCellValue(i.Node.CreationTime),
                new UtcCellValue(i.Node.CreationTime),
                new RealDateTimeCellValue(i.Node.AccessTime),
                new UtcCellValue(i.Node.AccessTime),
                new EntityBookmarkInfoCellValue(i.Node)
                );
            return row;
        }

        public override bool HasContent(Set set)
        {
            // Same filter as ExtractionFunction, ending in Any, which stops at the first match. It
            // counts entries before AddDataFileRow's node check.
            return set.ActiveManualEvidenceGroups.Where(i => i.ModelType == ModelType).SelectMany(g => g).Where(x => x.ManualEvidence.FileType == _mediaTag).Any();
        }

        public override string Title
        {
            get
            {
                // Name built by ManualEvidenceGroup from the project state, evidence type, model
                // type and media tag given to the constructor.
                return ManualEvidenceGroup.GetReportTitle(ProjectState, _evidenceType, ModelType, _mediaTag);
            }
        }

        #endregion
    }
}
