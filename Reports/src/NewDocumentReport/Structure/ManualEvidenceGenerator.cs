/*
 * Builds the report elements for manual evidence of one evidence type, chosen at construction.
 * ExtractData takes the active groups of that type, splits each by file type and orders the nodes,
 * while HasData reports whether any such group exists. GenerateInternal walks the groups returned
 * by SplitSetGroups and emits one large section caption. It then emits a small caption and a data
 * file table for each group, keeping a running row counter per tag. It also advances the page
 * index and records bookmarks through the shared PageRepo.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Data.Models;
using Data.Store;
using Logic.Services.Reports;
using ReportBase;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Structure.ModelTables;
using Reports.NewDocumentReport.Utils;
using Services.Logger;

namespace Reports.NewDocumentReport.Structure
{
	/// <summary>
	/// Generate manual evidence tables of data files
	/// </summary>
	internal class ManualEvidenceGenerator : Generator<ManualEvidenceExportedNode>
	{
		/// <summary>
		/// Reassigned on every GetManualEvidenceTable call; when true, the thumbnail column is left
		/// out.
		/// </summary>
		private bool _simpleStructureReport;

		public ManualEvidenceGenerator(ManualEvidenceType evidenceType)
		{
			_evidenceType = evidenceType;
		}

		/// <summary>
		/// Lazy query, so HasData and ExtractData each evaluate it again against the report's
		/// current set.
		/// </summary>
		private IEnumerable<ManualEvidenceGroup> GetFilteredGroups(StructureDocumentReport report)
		{
			return report.Set.ActiveManualEvidenceGroups.Where(m => m.EvidenceType == _evidenceType);
		}

		protected override IEnumerable<ISetGroup> ExtractData(StructureDocumentReport report)
		{
			foreach (var manualEvidenceGroup in GetFilteredGroups(report))
			{
				// Yields one output group per distinct FileType within each active group.
				var groupedByType = manualEvidenceGroup.GroupBy(n => n.ManualEvidence.FileType);
				foreach (var group in groupedByType)
				{
					string type = group.Key;
					IEnumerable<ManualEvidenceExportedNode> nodes;

					// Single reports keep source order; otherwise nodes are sorted by name or by
					// the stored sort for this file type.
					if (report.IsSingleReport)
					{
						nodes = group;
					}
					else
					{
						if (report.DefaultSortings)
						{
							nodes = group.OrderBy(n => n.Node.Name);
						}
						else
						{
							// Only the first stored sort description is used.
							var sortTableViewDescriptions = SortManager.GetReportSortDescriptions(report.Set.Project.Guid, typeof(Node), null, type);

							if (sortTableViewDescriptions != null && sortTableViewDescriptions.Count() > 0)
							{
								Func<ManualEvidenceExportedNode, IComparable> keySelectorReverse = null;
								// A plain property such as "Name" is prefixed to "Node.Name" so it
								// is resolved through the node.
								string propertyName = sortTableViewDescriptions[0].PropertyName.IndexOf(".Node") >= 0 ? sortTableViewDescriptions[0].PropertyName : string.Format("Node.{0}",
																																												 sortTableViewDescriptions[0].PropertyName);

								//Determines if a certain property exists in a object and sorts it appropriately.
								if (SortManager.MultiplePropertyExists(typeof(ExportedNode), propertyName))
								{
									Func<ManualEvidenceExportedNode, IComparable> keySelector = null;
									// The comparison ignores case, and any order other than
									// "ascending" sorts descending.
									if (sortTableViewDescriptions[0].SortOrder.ToLower() == "ascending")
									{
										keySelector = m => SortManager.OrderByMultiLevelProperty<ManualEvidenceExportedNode>(propertyName, m);
										nodes = group.OrderBy(p => keySelector(p));
									}
									else
									{
										keySelectorReverse = m => SortManager.OrderByMultiLevelProperty<ManualEvidenceExportedNode>(propertyName, m);
										nodes = group.OrderByDescending(p => keySelectorReverse(p));
									}

								}
								else
								{
									// Falls back to name order when the stored property is not
									// found on ExportedNode.
									nodes = group.OrderBy(n => n.Node.Name);
								}


							}
							else
							{
								nodes = group.OrderBy(n => n.Node.Name);
							}
						}

					}

					// Builds a new group named by file type, carrying over project, evidence type,
					// model type and the Active flag.
					var manualEvidenceSetGroup = new ManualEvidenceGroup(report.Set.Project, manualEvidenceGroup.EvidenceType, type, manualEvidenceGroup.ModelType, nodes);
					manualEvidenceSetGroup.Active = manualEvidenceGroup.Active;
					yield return manualEvidenceSetGroup;
				}


			}
		}

		/// <summary>
		/// True whenever a matching group exists, even if that group has no nodes.
		/// </summary>
		protected override bool HasData(StructureDocumentReport report)
		{
			return GetFilteredGroups(report).Any();
		}

		private readonly ManualEvidenceType _evidenceType;

		protected override IEnumerable<Elements.IElement> GenerateInternal(StructureDocumentReport documentReport)
		{
			int totalCount = 0;
			string lastTag = null;
			// Materialized because the groups are enumerated several times below.
			var groups = new List<ISetGroup>(SplitSetGroups(documentReport));
			totalCount = groups.Sum(n => n == null ? 0 : n.Count);

			if (groups.Any(n => n != null))
			{
				int startIndex = 0;

				var splitHtml = documentReport is HTMLReport ? (documentReport as HTMLReport).SplitHtml : false;
				// In split HTML output the section starts on a new page.
				if (splitHtml && !documentReport.IsSingleReport)
					PageRepo.Instance.CurrentPageIndex++;

				foreach (var suspDataObject in groups)
				{
					var mGroup = suspDataObject as ManualEvidenceGroup;

					if (mGroup != null)
					{
						var tag = GetGroupTag(mGroup);
						var name = mGroup.Name.ToLower().Replace(" ", "_");

						PageRepo.Instance.Add(name, tag);

						// before new tag set startIndex = 0
						if (tag != lastTag) startIndex = 0;

						var groupName = ManualEvidence.GetManualEvidenceTypeString(mGroup.EvidenceType);

						// The large section caption is emitted only before the first group and
						// shows the total across all groups.
						if (lastTag == null)
						{
							var caption = new Caption(groupName,
								totalCount, null, Caption.CaptionSize.Big) { Id = groupName.ToLower().Replace(" ", "-") };

							yield return PageRepo.Instance.SetPageIndexToElement(caption);
						}
						lastTag = tag;

						ServiceLog.Info("Structure generation: Manual Evidence tables - {0} - {1}", groupName.ToString(), tag);

						var includeThumb = (mGroup.FileType == "Image" || mGroup.FileType == "Video");
						// Sums the counts of every group sharing this tag, so each small caption
						// shows the tag total.
						var tagCount = groups.Where(i => GetGroupTag((ManualEvidenceGroup)i) == tag).Sum(i => i.Count);
						var tables = GetManualEvidenceTable(mGroup, documentReport, includeThumb, tagCount, startIndex);

						// Bookmarks are registered for the whole table sequence and again for each
						// table as it is yielded.
						PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(tables));

						foreach (var table in tables)
						{
							yield return PageRepo.Instance.SetPageIndexToElement(table);
							PageRepo.Instance.AddRangeBookmark(IdExtractor.Extract(table));
						}

						startIndex = startIndex + (mGroup as ManualEvidenceGroup).Count;
						// Each group moves the page index on by one.
						PageRepo.Instance.CurrentPageIndex++;
					}
				}
			}
			else
			{
				ServiceLog.Info("Structure generation: Manual Evidence tables - no manual evidence");
			}
		}

		/// <summary>
		/// Tag is the file type followed by the model type when one is set, e.g. FileType "Image"
		/// with no model type gives "Image".
		/// </summary>
		private static string GetGroupTag(ManualEvidenceGroup manualEvidenceGroup)
		{
			var tag = manualEvidenceGroup.FileType;
			if (manualEvidenceGroup.ModelType != null)
			{
				tag += manualEvidenceGroup.ModelType;
			}
			return tag;
		}

		private IEnumerable<Elements.IElement> GetManualEvidenceTable(ManualEvidenceGroup group, StructureDocumentReport documentReport, bool includeThumbnail = false, int totalCountForTag = 0, int startIndex = 0)
		{
			// Compares the exact runtime type, so a subclass of DOCReport does not count as
			// simple.
			_simpleStructureReport = documentReport.GetType() == typeof(DOCReport);

			string title = group.NameWithoutEvidenceType;

			// A KML link is attached to the caption only when at least one node has a coordinate.
			var modelExportedNodesWithCoordinates = group.Where(i => i.Coordinate != null);
			Elements.IElement link = null;
			if (modelExportedNodesWithCoordinates.Any())
			{
				link = LocationUtils.GetExternalKMLLink<ExportedNode, ReportBase.Utils.KML.ExportedNodeKMLWriter>(modelExportedNodesWithCoordinates, title, documentReport);
			}

			// Uses the tag total when it is positive, otherwise this group's own count.
			yield return new Caption(title, totalCountForTag > 0 ? totalCountForTag : group.Count(), link, Caption.CaptionSize.Small, 1, false) { Id = PrepareTableId(ManualEvidence.GetManualEvidenceTypeString(group.EvidenceType), title) };

			var columns = new List<ITableColumn>();
			// The counter starts at startIndex, so numbering carries on across groups of the same
			// tag.
			columns.Add(new CounterColumn(startIndex));
			columns.Add(new DataFileInfoColumn(0, documentReport.Set.CalculateSha256, documentReport.Set.CalculateMd5));
			columns.Add(new DataFileAdditionalInfoColumn(0));

			if (includeThumbnail && !_simpleStructureReport)
			{
				// Index 3 places the thumbnail after the three base columns.
				columns.Insert(3, new DataFileThumbColumn(150));
			}

			if (documentReport.IsAnyBookmarked(group.Select(i => i.Node)))
			{
				// The bookmark column appears only when at least one node in the group is
				// bookmarked.
				columns.Add(new DataFilesBookmarkColumn(documentReport.Set.Project, documentReport.DisableBookmarkLinks));
			}

			var dataFileTable = new Table<ExportedNode>(columns.ToArray());
			yield return dataFileTable.Generate(group);
		}

		/// <summary>
		/// Joins title and id with a space, lowercases and hyphenates, e.g. "Type A" and "Photos"
		/// give "type-a-photos"; an empty id gives just "type-a".
		/// </summary>
		private static string PrepareTableId(string title, string id)
		{
			return (title + (string.IsNullOrEmpty(id) ? "" : " " + id)).ToLower().Replace(" ", "-");
		}
	}
}
