/*
 * Builds the table columns that describe an exported data file in a document report.
 * DataFileInfoColumn renders a two-column grid with the name, path and optional MD5 and SHA256
 * hashes. DataFileAdditionalInfoColumn renders size, timestamps, row count, attachment count and
 * selected metadata in a second grid. Each column passes its static GetValue to the TableColumn
 * base, which calls it once per ExportedNode row. The items for each grid come from lazy
 * iterators, so they are built when the grid enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Data.Models.LocationModels;
using Reports.NewDocumentReport.Generators;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using ReportBase;
using ReportBase.ReportSet.SaveLinksHelper;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Common.Resources;

namespace Reports.NewDocumentReport.Structure
{
    /// <summary>
    /// Column whose cell lists identifying details of one file, with each label paired to its
    /// value.
    /// </summary>
    public class DataFileInfoColumn : TableColumn<ExportedNode, IElement>
    {
        /// <summary>
        /// These flags are static, so every instance shares them and holds whatever the most
        /// recently constructed column passed in.
        /// </summary>
        private static bool _computeSHA2;
        private static bool _computeMD5;
        private static bool _linkToName;

        /// <summary>
        /// Default column: both hashes are shown and the name is a link.
        /// </summary>
        public DataFileInfoColumn(double size) : this(size, true, true)
        {
        }

        public DataFileInfoColumn(double size, bool computeSHA2, bool computeMD5)
            : this(size, computeSHA2, computeMD5, true)
        {
        }

        public DataFileInfoColumn(double size, bool computeSHA2, bool computeMD5, bool linkToName)
            : base(ResourceService.GetString("GlobalFileInfo"), GetValue, size)
        {
            // The flags are set after the base constructor has received GetValue, and GetValue
            // reads them only when a cell is rendered.
            _computeSHA2 = computeSHA2;
            _computeMD5 = computeMD5;
            _linkToName = linkToName;
        }

        private static IElement GetValue(ExportedNode arg)
        {
            // Lays out the label/value pairs on column definitions of 0.25 and 0.75.
            return new PairGrid(
                new ColumnDefs(0.25, 0.75),
                GetInfo(arg)
            );
        }

        private static IEnumerable<IPair> GetInfo(ExportedNode file)
        {
            // When linking is on, the name points to the file's RelativePath, so the reader can
            // open the exported copy from the report.
            if (_linkToName)
            {
                yield return new ElementPair(string.Format("{0}: ",ResourceService.GetString("GlobalName")), new ExternalReference(new StringElement(file.Node.Name), file.RelativePath, true));
            }
            else
            {
                yield return new ElementPair(string.Format("{0}: ",ResourceService.GetString("GlobalName")), new StringElement(file.Node.Name));
            }

            yield return new Pair(string.Format("{0}: ",ResourceService.GetString("GlobalPath")), file.Node.AbsolutePath);

            if (_computeMD5)
            {
                yield return new Pair("MD5: ", file.MD5Hash);
            }
            if (_computeSHA2)
            {
                var hash = file.SHA256Hash;
                // Splits the hash text over two stacked lines of 32 characters each, which assumes
                // at least 64 characters, the length of hex SHA-256. A 64-char digest gives
                // characters 0–31 on the first line and 32–63 on the second. Empty, null or "N/A"
                // gives two empty lines.
                yield return new ElementPair("SHA256: ", new Stack(new StringElement(string.IsNullOrEmpty(hash) || hash == "N/A" ? "" : hash.Substring(0, 32)), new StringElement(string.IsNullOrEmpty(hash) || hash == "N/A" ? "" : hash.Substring(32, 32))));
            }
        }
    }

    /// <summary>
    /// Second file column, with size, timestamps, counts and selected metadata. It uses its own
    /// column definitions of 0.35 and 0.65.
    /// </summary>
    public class DataFileAdditionalInfoColumn : TableColumn<ExportedNode, IElement>
    {
        public DataFileAdditionalInfoColumn(int size)
            : base(ResourceService.GetString("GlobalAdditionalFileInfo"), GetValue, size)
        {
        }

        private static IElement GetValue(ExportedNode arg)
        {
            return new PairGrid(
                new ColumnDefs(0.35, 0.65),
                GetInfo(arg).Concat(GetMetaData(arg))
            );
        }

        private static IEnumerable<IPair> GetInfo(ExportedNode file)
        {
            // Only manually added evidence carries a note, so the row appears only for that
            // subtype.
            if (file is ManualEvidenceExportedNode)
            {
                yield return new Pair(string.Format("{0}: ", ResourceService.GetString("GlobalNote")),
                    ((ManualEvidenceExportedNode)file).ManualEvidence.Note);
            }
            yield return new Pair(string.Format("{0}: ", ResourceService.GetString("PresentationDataBindingDataFilesSize")),
                file.Node.Size.ToString());
            // Each timestamp row appears only when the node has that time, so a file with only a
            // modify time gets a single date row.
            if (file.Node.CreationTime != null)
            {
                yield return new Pair(string.Format("{0}: ", ResourceService.GetString("DataFilesCreated")),
                    file.Node.CreationTime.ToString());
            }
            if (file.Node.ModifyTime != null)
            {
                yield return new Pair(string.Format("{0}: ",ResourceService.GetString("DataFilesModified")),
                    file.Node.ModifyTime.ToString());
            }
            if (file.Node.AccessTime != null)
            {
                yield return new Pair(string.Format("{0}: ", ResourceService.GetString("DataFilesAccessed")),
                    file.Node.AccessTime.ToString());
            }
            // Row count is read from the node's metadata by the field name "Row count" and appears
            // only when that field exists.
            var rowCount = file.Node.MetaData.Get("Row count");
            if (rowCount != null)
            {
                // This label is built from a resource that takes the row-count text as its
                // argument, followed by a space, instead of the "{0}: " pattern the other rows
                // use.
                yield return new Pair(string.Format("{0} ", ResourceService.GetString("TextWithColon_DF0", ResourceService.GetString("DatabaseRowCount_D"))),
                    rowCount.Value);
            }
            // A null or empty SourceModels collection means no attachment row.
            var isAttachment = file.Node.SourceModels != null && file.Node.SourceModels.Count > 0;
            if (isAttachment)
            {
                yield return new Pair(string.Format("{0}: ",ResourceService.GetString("DataModelsAttachmentPlural")),
                    file.Node.SourceModels.Count.ToString());
            }
        }

        private static IEnumerable<IPair> GetMetaData(ExportedNode file)
        {
            //metadata from nodes
            var all = new List<MetaDataField>();
            // Keeps every field of the export group, then adds only the EXIF fields on the display
            // list. Export fields therefore come before EXIF fields.
            all.AddRange(file.Node.MetaData.Where(m => m.Group == MetaData.EXPORT_METADATA_GROUP_NAME));
            all.AddRange(
                file.Node.MetaData.Where(
                    m =>
                        m.Group == MetaData.EXPORT_METADATA_EXIF_GROUP_NAME && MetaData.EXIF_FIELDS_TO_DISPLAY.Contains(m.Name)));
            // The heading and fields are emitted only if at least one field qualifies. Otherwise
            // the grid ends with the fixed details.
            if (all.Any())
            {
                // The heading goes in the value slot with a null label, as its own row above the
                // fields.
                yield return new Pair(null, string.Format("{0}: ", ResourceService.GetString("GlobalMetaData")));
                foreach (var meta in all)
                {
                    // Each value sits beside an optional map link horizontally. GetGeoEl returns
                    // null when the field holds no coordinate.
                    var pair = new ElementPair(meta.Name + ": ", new Stack(Stack.OrientationType.Horizontal, new StringElement(meta.Value), GetGeoEl(meta)));
                    yield return pair;
                }
            }
        }

        private static IElement GetGeoEl(MetaDataField metaDataField)
        {
            // A map link is produced only when GetCoordinate can read a coordinate from the field.
            var coord = ExportedNode.GetCoordinate(metaDataField);
            return coord != null ? LocationUtils.GetGoogleMapsLink(coord, "") : null;
        }
    }
    
}
