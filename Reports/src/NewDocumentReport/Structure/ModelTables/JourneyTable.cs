/*
 * Builds the report table for Journey records: counter, name, start and end time, source, a
 * waypoint column and deleted state, with rows ordered newest first and a KML link in the title
 * area. Waypoints use one of two layouts: JourneyPathColumn stacks per-location elements borrowed
 * from LocationTable, while the simple layout builds label/value pair lists through GetPathValue
 * and GetLocationInfo. When a journey has more than ten waypoints, both layouts show only the
 * first five and last five, plus a count of the hidden points and a link to the full journey file
 * from Helper.GetPath. GetColumns sets the static _displayMapAddress flag that GetLocationInfo
 * reads, so it must run first, and the flag is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Data.Fields;
using Data.Models.LocationModels;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Extensions;
using Reports.NewDocumentReport.Generators.Tables;
using Common.Resources;
using ReportBase.ReportSet.SaveLinksHelper;
using ReportBase.Utils.KML;
using Utils.Types;
using TimeStamp = Utils.Types.TimeStamp;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(Journey), Category = "GPS")]
    class JourneyTable : ModelTable<Journey>
    {
        /// <summary>
        /// Static, so the latest GetColumns call on any instance decides whether GetLocationInfo
        /// adds the map address row.
        /// </summary>
        private static bool _displayMapAddress;

        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // With no Report, map addresses stay off. A single report always turns them on,
            // whatever IncludeMapAddress says.
            _displayMapAddress = Report != null && (Report.IsSingleReport || Report.IncludeMapAddress);

            yield return new CounterColumn(StartIndex);
            var nameTitle = ResourceService.GetString(GlobalResourceStrings.GlobalName);

            yield return new TableColumn<Journey, StringElement>(nameTitle, c => new StringElement(c.Name), 100);

            var startTitle = ResourceService.GetString(GlobalResourceStrings.ChatStartTime);

            yield return new TableColumn<Journey, TwoLinesTimeStampElement>(startTitle, s => new TwoLinesTimeStampElement(s.StartTime.Value), 100, CellAlignment.Center);

            var endTitle = ResourceService.GetString(GlobalResourceStrings.EndTime);

            yield return new TableColumn<Journey, TwoLinesTimeStampElement>(endTitle, s => new TwoLinesTimeStampElement(s.EndTime.Value), 100, CellAlignment.Center);

            var sourceTitle = ResourceService.GetString(GlobalResourceStrings.GlobalSource);
            yield return new TableColumn<Journey, StringElement>(sourceTitle, c => new StringElement(c.Source), 100, true);
                       
            // Picks the pair-list layout from GetSimpleColumns or the stacked JourneyPathColumn
            // layout, so only one waypoint column is ever added.
            if (UseSimpleStructure)
            {
                foreach (var column in GetSimpleColumns())
                {
                    yield return column;
                }
            }
            else
            {
                // Same condition as _displayMapAddress, but passed in so the stacked layout can
                // forward it to LocationTable.
                yield return new JourneyPathColumn(Report != null && (Report.IncludeMapAddress || Report.IsSingleReport));
            }

            // With no Report, the full deleted state is shown.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        class JourneyPathColumn : TableColumn<Journey, IElement>
        {
            /// <summary>
            /// Static, so each construction overwrites the value for every JourneyPathColumn.
            /// </summary>
            private static bool _includeMapAddress;

            public JourneyPathColumn(bool includeMapAddress = false)
                : base(ResourceService.GetString(GlobalResourceStrings.GlobalWaypoint), GetValue, 350)
            {
                _includeMapAddress = includeMapAddress;
            }

            private static IElement GetValue(Journey j)
            {
                // Takes the second tuple item from Helper.GetPath, or an empty string when that
                // call returns null.
                var relative = Helper.GetPath(j.Id)?.Item2 ?? "";

                if (!ShouldTruncate(j))
                {
                    return GetLocations(j.WayPoints);
                }

                // Example with 25 waypoints: points 1 to 5, a separator reading 15 more points,
                // points 21 to 25, then the warning. Unlike GetPathValue, the warning is added
                // even when the relative path is empty.
                return new Stack(GetLocations(j.WayPoints.Take(5)),
                    GetSeperator(j),
                    GetLocations(j.WayPoints.Skip(j.WayPoints.Count - 5)),
                    GetTruncationWarning(relative));
            }


            private static IElement GetTruncationWarning(string relative)
            {
                return new Warning(new Stack(
                    Stack.OrientationType.Horizontal,
                    new StringElement(ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportJourneyTruncated)),
                    new ExternalReference(
                        new StringElement(ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportOpenFullJourneyFile)),
                            relative,
                            true
                        )
                    )
                );
            }

            private static IElement GetSeperator(Journey journey)
            {
                // Count minus 10 is the number of hidden points, since ten are shown. It is only
                // called when ShouldTruncate holds, so the result is at least 1.
                return new Border(Color.Silver, new StringElement(ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportJourneyMorePoints, journey.WayPoints.Count - 10))) { Padding = 15, Margin = 15 };
            }

            private static IElement GetLocations(IEnumerable<Location> locs)
            {
                return new Stack(locs.Select(GetLocation).ToArray());
            }

            private static IElement GetLocation(Location loc)
            {
                // Copies this column's setting into LocationTable's shared position column on
                // every call, so the position cell follows this table's choice rather than
                // whatever LocationTable last set.
                LocationTable.LocationPositionColumn.IncludeMapAddress = _includeMapAddress;

                    // Each location is its position, then its info, then a "* * *" line separating
                    // it from the next.
                    return new Stack(Stack.OrientationType.Vertical,
                        LocationTable.LocationPositionColumn.GetValue(loc),
                        LocationTable.LocationInfoColumn.GetValue(loc),
                        new StringElement("* * *")
                        );
    
            }

            private static bool ShouldTruncate(Journey journey)
            {
                // Ten is the most that can be shown without hiding any points: five from the start
                // plus five from the end.
                return journey.WayPoints.Count > 10;
            }

        }
        public override IEnumerable<Journey> Reorder(IEnumerable<Journey> items)
        {
            // Newest journey first, by the start time's Value.
            return items.OrderByDescending(i => i.StartTime.Value);
        }

        public static IEnumerable<ITableColumn> GetSimpleColumns()
        {
            // A single waypoint column using the default width, unlike the 350 used by
            // JourneyPathColumn.
            yield return new TableColumn<Journey, IElement>(ResourceService.GetString(GlobalResourceStrings.GlobalWaypoint), GetPathValue);
        }

        private static IElement GetPathValue(Journey journey)
        {
            // With no waypoints, an empty line is returned instead of an empty collection.
            if (journey.WayPoints.Count == 0)
                return StructureHelper.GetEmptyLine();

            var includeTruncationWarning = journey.WayPoints.Count() > 10;

            var points = includeTruncationWarning ? journey.WayPoints.Take(5) : journey.WayPoints;

            // GetLocationInfo returns null for points without a position, and these are dropped,
            // so fewer than five rows may appear.
            var elements = points.Select(p => GetLocationInfo(p, true)).Where(pairs => pairs != null).ToList();

            if (includeTruncationWarning)
            {
                // The hidden-point count goes in a row with an empty label.
                elements.Add(new ListOfPairStringElement(new PairStringElement("",
                    ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportJourneyMorePoints, journey.WayPoints.Count - 10))));

                elements.AddRange(
                    journey.WayPoints.Skip(journey.WayPoints.Count - 5)
                        .Select(p => GetLocationInfo(p, true)).Where(pairs => pairs != null));

                var relative = Helper.GetPath(journey.Id)?.Item2 ?? "";
                // Unlike the stacked layout, the truncation note and link are added only when a
                // path was found. The third pair shows the path and also uses it as the link
                // target.
                if (!string.IsNullOrEmpty(relative))
                {
                    elements.Add(new ListOfPairStringElement(
                                new PairStringElement("", ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportJourneyTruncated)),
                                new PairStringElement("", ResourceService.GetString(GlobalResourceStrings.ReportsDocumentReportDocumentReportOpenFullJourneyFile)),
                                new PairStringElement("", relative) { LinkTargets = new List<string> { relative } }
                        ));
                }
            }

            return new ListOfPairStringElementCollection(elements.ToArray());


        }

        /// <summary>
        /// Returns null when the point is null or has no position. Otherwise each optional field
        /// adds a row in this fixed order, and only when it has content. With addPositionAsTitle
        /// the position string comes first under an empty label.
        /// </summary>
        public static ListOfPairStringElement GetLocationInfo(Location point, bool addPositionAsTitle = true)
        {
            if (point != null && point.Position.HasContent)
            {
                var element = addPositionAsTitle
                                  ? new ListOfPairStringElement(new PairStringElement("", point.Position.ToString()))
                                  : new ListOfPairStringElement();

                // Uses the static flag set by GetColumns, so the result can change if another
                // table instance ran GetColumns last. The row is shown in red.
                if (_displayMapAddress && point.PositionAddress.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.LocationMapAddress), point.PositionAddress) { Color = Color.Red });
                }

                if (point.Description.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.GlobalDescription), point.Description));
                }

                if (point.Type.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.GlobalType), point.Type));
                }

                if (point.Precision.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.LocationPrecision), point.Precision.ToString()));
                }

                if (point.Map.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.LocationMap), point.Map));
                }

                if (point.Name.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.GlobalName), point.Name));
                }

                if (point.TimeStamp.HasContent)
                {
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.GlobalTime), point.TimeStamp.ToString()));
                }

                if (point.Address.HasContent)
                {
                    // Shows the address in its short format, and also passes the address object
                    // itself to the pair.
                    element.Add(new PairStringElement(ResourceService.GetString(GlobalResourceStrings.GlobalAddress),
                        point.Address.Value.ShortFormat, point.Address));
                }


                return element;
            }

            return null;
        }

        public override IElement GetTitleFloaterElement(IEnumerable<Journey> items, string title)
        {
            // Without a Report the KML link is built from ReportPath; otherwise the Report
            // overload is used.
            if (Report == null)
            {
                return LocationUtils.GetExternalKMLLink<Journey, JourneyKMLWriter>(items, title, ReportPath);
            }

            return LocationUtils.GetExternalKMLLink<Journey, JourneyKMLWriter>(items, title, Report);   
        }
    }
}
