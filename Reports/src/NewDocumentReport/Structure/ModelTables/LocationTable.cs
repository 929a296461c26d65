/*
 * Lays out Location records as a report table and orders the rows newest first. UseSimpleStructure
 * chooses between two column layouts. Both layouts show the position, and add a street address
 * when the attached Report asks for map addresses or is a single report; an info column follows,
 * then confidence, category and deleted-state columns. The title floater links to a KML file and a
 * map page built from the same items through LocationUtils, and writes under ReportPath when no
 * Report is attached. CoordinateToString prints coordinates with five decimals in invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

using Common.Resources;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils.Maps;
using Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator;
using Reports.Utils;

using ReportBase.Utils.KML;

using Utils.Types;

using Data.Fields;
using Data.Models;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(Location), Category = "GPS")]
	internal class LocationTable : ModelTable<Location>
	{
		#region Column related

        public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			// Add Base columns
			if (UseSimpleStructure)
			{
				foreach (var column in GetSimpleColumns())
				{
					yield return column;
				}
			}
			else
			{
				// The position column gets the address flag under the same rule as the simple
				// layout's position column: true only when a Report exists and it includes map
				// addresses or is a single report.
				yield return new LocationPositionColumn(250, Report != null && (Report.IncludeMapAddress || Report.IsSingleReport));
				yield return new LocationInfoColumn(0);
			}

			// Add non base columns
			yield return new TableColumn<Location, StringElement>(
				ResourceService.GetString("LocationConfidence"),
				c => new StringElement(c.Confidence), 
				100);

			yield return new TableColumn<Location, StringElement>(
                ResourceService.GetString("GlobalCategory"),
                c => new StringElement(c.Category),
                80,
                true);

			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 0);
		}

		public override IEnumerable<Location> Reorder(IEnumerable<Location> items)
		{
			// Newest timestamp first; the sort is deferred until the sequence is enumerated.
			return items.OrderByDescending(c => c.TimeStamp.Value);
		}

		public IEnumerable<ITableColumn> GetSimpleColumns()
		{
			// Items position
			if (Report != null && (Report.IncludeMapAddress || Report.IsSingleReport))
			{
				// Position and address become two unlabeled pairs; the position text is empty when
				// the coordinate has no content.
				yield return new TableColumn<Location, ListOfPairStringElement>(
					ResourceService.GetString("LocationPosition"),
					l => new ListOfPairStringElement(
						new Reports.NewDocumentReport.Elements.Strings.WordSimpleElements.PairStringElement("", l.Position.HasContent ? l.Position.Value.ToString() : "" ),
						new Reports.NewDocumentReport.Elements.Strings.WordSimpleElements.PairStringElement("", l.PositionAddress)), 
					180);
			} 
			else
			{
				// Without the address, CoordinateToString prints the coordinate; for example, 1.5
				// and -2.25 give "1.50000, -2.25000".
				yield return new TableColumn<Location, StringElement>(
					ResourceService.GetString("LocationPosition"),
					l => new StringElement(l.Position.HasContent ? CoordinateToString(l.Position.Value) : ""),
					180);
			}

			// Items Info
			yield return new TableColumn<Location, IElement>(
				ResourceService.GetString("GlobalInfo"),
				l => (IElement)JourneyTable.GetLocationInfo(l, false) ?? StringElement.Empty);
		}

		#endregion

		#region Title Floater related

		public override IElement GetTitleFloaterElement(IEnumerable<Location> items, string title)
		{
			// Without a Report, the files and links are built from ReportPath through the overload
			// that always writes the files; with a Report, the overload that skips files already
			// present is used.
			if (Report == null)
			{
				return LocationUtils.GetExternalLocationsLink<Location, LocationGoogleMapsGenerator, LocationKMLWriter>(items, title, ReportPath);
			}
			else
			{
				return LocationUtils.GetExternalLocationsLink<Location, LocationGoogleMapsGenerator, LocationKMLWriter>(items, title, Report);
			}
		}

		#endregion

		#region CoordinateToString

		public static string CoordinateToString(Coordinate coordinate)
		{
			StringBuilder builder = new StringBuilder();
			if (!coordinate.HasContent)
			{
				return "";
			}
			else
			{
				// Invariant culture keeps a dot as the decimal separator, so the comma between
				// latitude and longitude stays unambiguous.
				string latitude = string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", coordinate.Latitude.Value);
				string longitude = string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", coordinate.Longitude.Value);

				builder.Append(latitude);
				builder.Append(", ");
				builder.Append(longitude);
			}

			return builder.ToString();
		}

		#endregion
		
		#region Inner Class - LocationPositionColumn

		public class LocationPositionColumn : TableColumn<Location, IElement>
		{
			/// <summary>
			/// Static, so each new LocationPositionColumn overwrites the value that every instance
			/// reads when it renders positions.
			/// </summary>
			public static bool IncludeMapAddress
			{
				get;
				set;
			}

			public LocationPositionColumn(double size, bool includeMapAddress = false)
				: base(ResourceService.GetString("LocationRoadPosition"), GetValue, size)
			{
				IncludeMapAddress = includeMapAddress;
			}

			public static IElement GetValue(Location arg)
			{
				return GetPositionLink(arg);
			}

			/// <summary>
			/// Returns an empty element for a null location, a location without content, or one
			/// without a position; otherwise a grid row splits 80/20 between the coordinate text
			/// and a map link.
			/// </summary>
			private static IElement GetPositionLink(Location value)
			{
				if (value == null)
				{
					return StringElement.Empty;
				}

				if (!value.HasContent)
				{
					return StringElement.Empty;
				}

				if (!value.Position.HasContent)
				{
					return StringElement.Empty;
				}

				// With the address flag on and an address present, the address is stacked below
				// that row in red.
				if (IncludeMapAddress && value.PositionAddress.HasContent)
				{
					return new Stack(
						Stack.OrientationType.Vertical,
						new Grid(
								new ColumnDefs(0.8, 0.2),
								new[]
							{
								new Row(
                                    new StringElement(value.Position.ToString()),
									LocationUtils.GetGoogleMapsLink(value.Position.Value, null))
							}
								),
						new StringElement(value.PositionAddress, Color.Red));
				}

				return new Grid(
						new ColumnDefs(0.8, 0.2),
						new[]
							{
								new Row(
									new StringElement(value.Position.Value.ToString()),
									LocationUtils.GetGoogleMapsLink(value.Position.Value, null))
							}
						);
			}
		}
		
		#endregion

		#region Inner Class - LocationInfoColumn

		public class LocationInfoColumn : TableColumn<Location, IElement>
		{
			public LocationInfoColumn(double size)
				: base(ResourceService.GetString("GlobalInfo"), GetValue, size)
			{
			}

			public static IElement GetValue(Location arg)
			{
				return new PairGrid(new ColumnDefs(0.3, 0), GetPairs(arg));
			}

			private static IEnumerable<IPair> GetPairs(Location loc)
			{
				// Only fields with content become pairs, in this fixed order; a location with none
				// of them yields an empty pair grid.
				if (loc.Description.HasContent)
				{
					yield return new Pair(ResourceService.GetString("GlobalDescription"), loc.Description);
				}

				if (loc.Type.HasContent)
				{
					yield return new Pair(ResourceService.GetString("GlobalType"), loc.Type);
				}

				if (loc.Precision.HasContent)
				{
					yield return new Pair(ResourceService.GetString("LocationPrecision"), loc.Precision);
				}

				if (loc.Map.HasContent)
				{
					yield return new Pair(ResourceService.GetString("LocationMap"), loc.Map);
				}

				if (loc.Name.HasContent)
				{
					yield return new Pair(ResourceService.GetString("GlobalName"), loc.Name);
				}

				if (loc.TimeStamp.HasContent)
				{
					yield return new Pair(ResourceService.GetString("GlobalTime"), loc.TimeStamp);
				}

				if (loc.Address.HasContent)
				{
					// The address shows in its short format, and the full address is passed as the
					// pair's third argument.
					yield return new Pair(ResourceService.GetString("GlobalAddress"), loc.Address.Value.ShortFormat, loc.Address);
				}
			}
		}

		#endregion
	}
}
