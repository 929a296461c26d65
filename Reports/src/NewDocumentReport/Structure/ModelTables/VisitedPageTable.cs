/*
 * Defines the report tables for visited web pages and web bookmarks. Each table lists a running
 * counter, the record's fields as text or two-line time stamps, and a deleted-state column.
 * Visited pages are sorted by last visit, newest first, and bookmarks by title after it passes
 * through Safe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(VisitedPage))]
	internal class VisitedPageTable : ModelTable<VisitedPage>
	{
		/// <summary>
		/// Columns appear in the order yielded, starting with the counter that numbers rows from
		/// StartIndex.
		/// </summary>
		public override IEnumerable<ITableColumn> GetColumns(String title)
		{
			yield return new CounterColumn(StartIndex);
			yield return new TableColumn<VisitedPage, StringElement>(ResourceService.GetString("VisitedPageTitle"), i => new StringElement(i.Title), 0);
			yield return new TableColumn<VisitedPage, StringElement>(ResourceService.GetString("VisitedPageUrl"), i => new StringElement(i.Url), 250);
			// The last-visit value is handed directly to the two-line time stamp element.
			yield return new TableColumn<VisitedPage, TwoLinesTimeStampElement>(ResourceService.GetString("VisitedPageLastVisited"), i => new TwoLinesTimeStampElement(i.LastVisited.Value), 120);
			yield return new TableColumn<VisitedPage, StringElement>(ResourceService.GetString("VisitedPageVisitCount"), i => new StringElement(i.VisitCount), 80);
			yield return new TableColumn<VisitedPage, StringElement>(ResourceService.GetString("GlobalSource"), i => new StringElement(i.Source), 80);
			// Full deleted state is requested when no report is attached or the report sets
			// ShowFullDeletedState.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0d);
		}

		public override IEnumerable<VisitedPage> Reorder(IEnumerable<VisitedPage> items)
		{
			// Most recently visited pages come first; pages with equal times keep their input
			// order.
			return items.OrderByDescending(i => i.LastVisited.Value);
		}

	}

	/// <summary>
	/// Bookmark table, sharing the visited-page column captions for last visit and visit count.
	/// </summary>
	[ModelTable(typeof(WebBookmark))]
	internal class WebBookmarkTable : ModelTable<WebBookmark>
	{
		/// <summary>
		/// Unlike the visited-page table, this adds the bookmark path and a separate centered time
		/// column after the source.
		/// </summary>
		public override IEnumerable<ITableColumn> GetColumns(String title)
		{
			yield return new CounterColumn(StartIndex);
			yield return new TableColumn<WebBookmark, StringElement>(ResourceService.GetString("GlobalTitle"), i => new StringElement(i.Title), 140);
			yield return new TableColumn<WebBookmark, StringElement>(ResourceService.GetString("WebBookmarkUrl"), i => new StringElement(i.Url), 140);
			yield return new TableColumn<WebBookmark, TwoLinesTimeStampElement>(ResourceService.GetString("VisitedPageLastVisited"), i => new TwoLinesTimeStampElement(i.LastVisited.Value), 110);
			yield return new TableColumn<WebBookmark, StringElement>(ResourceService.GetString("VisitedPageVisitCount"), i => new StringElement(i.VisitCount), 60);
			yield return new TableColumn<WebBookmark, StringElement>(ResourceService.GetString("GlobalPath"), i => new StringElement(i.Path), 0);
			yield return new TableColumn<WebBookmark, StringElement>(ResourceService.GetString("GlobalSource"), i => new StringElement(i.Source), 80, true);
			yield return new TableColumn<WebBookmark, TwoLinesTimeStampElement>(ResourceService.GetString("GlobalTime"), i => new TwoLinesTimeStampElement(i.TimeStamp.Value), 110, CellAlignment.Center);
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0d);
		}

		public override IEnumerable<WebBookmark> Reorder(IEnumerable<WebBookmark> items)
		{
			// Sorting is ascending by the title as returned from Safe, not by the raw Title value.
			return items.OrderBy(i => Safe(i.Title));
		}
	}
}
