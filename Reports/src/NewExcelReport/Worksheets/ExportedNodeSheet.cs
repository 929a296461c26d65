/*
 * One class serves several worksheets of exported file nodes, each instance bound to the Tag it
 * was constructed with. Extraction flattens every active tagged node group whose tag equals that
 * Tag. Columns and rows are delegated to AbstractDataFilesSheet, with the media tag and the
 * deleted-state flag passed through. Title maps the known tags to localized names and falls back
 * to the raw tag otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportBase;
using ReportBase.ReportSet;
using Common.Resources;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(ExportedNode))]
	public class ExportedNodeSheet : ModelSheet<ExportedNode>
	{
		private readonly string _mediaTag;

		public string Tag { get; private set; }
		public bool IsCarved { get; private set; }

		public override string MediaTag
		{
			get
			{
				return _mediaTag;
			}
		}

		/// <summary>
		/// mediaTag defaults to an empty string and only reaches AbstractDataFilesSheet.GetColumns
		/// and MediaTag. isCarved affects only the title of the "Image" tag.
		/// </summary>
		public ExportedNodeSheet(string tag, string mediaTag = "", bool isCarved = false)
		{
			_mediaTag = mediaTag;
			Tag = tag;
            IsCarved = isCarved;
		}

		public override Func<Set, IEnumerable<ExportedNode>> ExtractionFunction
		{
			get
			{
				// The tag match is exact, case-sensitive string equality. If several active groups
				// share the tag, their nodes are concatenated into one sheet.
				return set =>
					   set.ActiveTaggedNodeGroups.Where(i => i.Tag == Tag)
						  .SelectMany(g => g);
			}
		}

		public override IEnumerable<ExportedNode> DefaultOrder(IEnumerable<ExportedNode> items)
		{
			return items.OrderBy(x => x.Node.Name);
		}

		public override IEnumerable<IModelColumn> GetColumns()
		{
			return AbstractDataFilesSheet.GetColumns(_mediaTag);
		}

		public override IEnumerable<IModelRow> GetRows(Set set)
		{
			return AbstractDataFilesSheet.GetRows(GetItemsFromSet(set), Report == null || Report.ShowFullDeletedState);
		}

		public override bool HasContent(Set set)
		{
			// Repeats the extraction filter but stops at the first matching node.
			return set.ActiveTaggedNodeGroups.Where(i=> i.Tag == Tag).SelectMany(g=>g).Any();
		}

        public override string Title
        {
            get
            {
                switch (Tag)
                {
                    case "Application":
                        return ResourceService.GetString("GlobalApplications");
                    case "Audio":
                        return ResourceService.GetString("GlobalAudio");
                    case "Configuration":
                        return ResourceService.GetString("GlobalConfigurations");
                    case "Database":
                        return ResourceService.GetString("GlobalDatabases");
                    case "Image":
                        // For example, tag "Image" with isCarved true gives the GlobalCarvedImages
                        // title.
                        return IsCarved ? ResourceService.GetString("GlobalCarvedImages") : ResourceService.GetString("GlobalImages");
                    case "Text":
                        return ResourceService.GetString("ReportTemplateText");
                    case "Video":
                        return ResourceService.GetString("GlobalVideos");
                    default:
                        // An unlisted tag such as "Archive" becomes the sheet title unchanged.
                        return Tag;
                }
                
            }
        }
    }
}
