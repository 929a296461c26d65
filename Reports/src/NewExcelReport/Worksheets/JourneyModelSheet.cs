/*
 * Builds the GPS journey worksheet, with one row per journey ordered newest first. Each row holds
 * the name, start and end times, source, a waypoint summary, the deleted state and the bookmark
 * note. GetWayPointsCell packs a journey's waypoints into one multi-line rich-text cell with bold
 * timestamps, lists at most ten of them, and adds a truncation note when there are more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Models.LocationModels;
using Reports.NewExcelReport.Infra;
using ReportBase.ReportSet;

namespace Reports.NewExcelReport.Worksheets
{
	[ModelTable(typeof(Journey))]
	public class JourneyModelSheet : ModelSheet<Journey>
	{
		public override Func<Set, IEnumerable<Journey>> ExtractionFunction
		{
			get { return (set => set.Get<Journey>()); }
		}

		public override IEnumerable<Journey> DefaultOrder(IEnumerable<Journey> items)
		{
			// Newest journeys come first, by start time.
			return items.OrderByDescending(i => i.StartTime.Value);
		}

		public override IEnumerable<IModelColumn> GetColumns()
		{
			yield return new StringColumn(ResourceService.GetString("DataModelsJourneySingular"));
			yield return new DateTimeColumn(ResourceService.GetString("ChatStartTime"));
			yield return new DateTimeColumn(ResourceService.GetString("EndTime"));
			yield return new StringColumn(ResourceService.GetString("GlobalSource"));
			yield return new BigStringColumn(ResourceService.GetString("GlobalWaypoint"));
			yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
			yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
		}

		public override IEnumerable<IModelRow> GetRows(Set set)
		{
			IEnumerable<Journey> journeys = GetItemsFromSet(set);

			foreach (Journey journey in journeys)
			{
				var row = new ModelRow(journey);

				row.AddCells(
					new StringCellValue(journey.Name),
					new RealDateTimeCellValue(journey.StartTime.Value),
					new RealDateTimeCellValue(journey.EndTime.Value),
					new StringCellValue(journey.Source == null ? "" : journey.Source.Value),
					GetWayPointsCell(journey.WayPoints),
					new DeletedStateCellValue(journey.Deleted, Report == null || Report.ShowFullDeletedState),
					new EntityBookmarkInfoCellValue(journey));

				yield return row;
			}
		}

		public StringCellValue GetWayPointsCell(IEnumerable<Data.Models.LocationModels.Location> waypoints)
		{
			// Map addresses are added when the report is a single report or when IncludeMapAddress
			// is set; Report is read here with no null check.
			bool showAddress = Report.IsSingleReport || Report.IncludeMapAddress;
			IEnumerable<Data.Models.LocationModels.Location> waypointsList;
			// Only the first ten waypoints are listed, and the note added after the loop marks the
			// rest as left out.
			if (waypoints.Count() > 10)
				waypointsList = waypoints.Take(10);
			else
				waypointsList = waypoints;

			int i = 1;
			var content = "";
			var richTextStyles = new List<CellRichTextStyle>();
			var timeBoldStyle = new Aspose.Cells.Style();
			timeBoldStyle.Font.IsBold = true;
			foreach (var waypoint in waypointsList)
			{
				// The bold range for each timestamp begins at a position taken from the text built
				// so far, and its length is the timestamp's string length.
				var start = content.Length == 0 ? 0 : content.Length - 1;
				var tsString = waypoint.TimeStamp.ToString();
				richTextStyles.Add(new CellRichTextStyle { StartPosition = start, Length = tsString.Length, Style = timeBoldStyle });
				// Each entry reads "timestamp: position address"; the colon is left out when the
				// timestamp text is empty.
				content += tsString + (tsString.Length == 0 ? "" : ":") + ' ' + waypoint.Position + ' ' + waypoint.Address;
				if (showAddress && waypoint.PositionAddress.HasContent)
				{
					content += string.Format("\n{0}: {1}", ResourceService.GetString("LocationMapAddress"), waypoint.PositionAddress.Value);
				}
				// A newline is added after every listed waypoint except the last: with three
				// waypoints, i is 1 and then 2 when a newline is added, and 3 when none is.
				content += i++ < waypointsList.Count() ? "\n" : "";
			}
			// The full count is checked again, so the truncation note appears only when more than
			// ten waypoints exist.
			if (waypoints.Count() > 10)
				content += string.Format("\n{0}", ResourceService.GetString("ReportsDocumentReportDocumentReportJourneyTruncated"));
			return new StringCellValue(content) { TextStyles = richTextStyles };
		}

		public override bool HasContent(Set set)
		{
			return set.HasData<Journey>();
		}

		public override string Title
		{
			get { return ResourceService.GetString("GlobalGPSJourneys"); }
		}
	}
}
