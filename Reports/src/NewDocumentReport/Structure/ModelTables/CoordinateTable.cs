/*
 * Builds the report table for Coordinate records: the column set, the row order and a title link
 * that exports every listed coordinate to external maps. The coordinate column takes one of three
 * shapes, chosen by UseSimpleStructure and the Report flags. Report may be null, and the column
 * and title-link code fall back to defaults or ReportPath when it is.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data.Fields;
using Data.Models.LocationModels;
using ReportBase.Utils.KML;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
	[ModelTable(typeof(Coordinate), Category = "GPS")]
	class CoordinateTable : ModelTable<Coordinate>
	{
		public override IEnumerable<ITableColumn> GetColumns(string title)
		{
			yield return new CounterColumn(StartIndex);

			yield return new TableColumn<Coordinate, StringElement>(ResourceService.GetString("ReportTemplateMap"), coordinate => new StringElement(coordinate.Map.ToString()), 200);

			if (UseSimpleStructure)
			{
				// The address line appears when the report asks for map addresses or is a single
				// report; each of the two pairs has an empty label, and an address without content
				// becomes an empty red line.
				if (Report != null && (Report.IncludeMapAddress || Report.IsSingleReport))
					yield return new TableColumn<Coordinate, ListOfPairStringElement>(ResourceService.GetString("Model_Coordinate"), coordinate => new ListOfPairStringElement(new[] { new PairStringElement("", coordinate.ToString()), new PairStringElement("", coordinate.PositionAddress.HasContent ? coordinate.PositionAddress.Value : "") { Color = System.Drawing.Color.Red } }), 150);
				else
					yield return new TableColumn<Coordinate, StringElement>(ResourceService.GetString("Model_Coordinate"), c => new StringElement(c.ToString()), 150);
			}
			else
				yield return new TableColumn<Coordinate, IElement>(ResourceService.GetString("Model_Coordinate"), GetGoogleMapLink, 200);

			yield return new TableColumn<Coordinate, StringElement>(ResourceService.GetString("GlobalComment"), c => new StringElement(c.Comment.ToString()));

			yield return new TableColumn<Coordinate, StringElement>(ResourceService.GetString("ReportTemplateElevation"), c => new StringElement(c.Elevation.ToString()), 100);

			// With no Report the full deleted state is shown; otherwise the report's own setting
			// decides.
			yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
		}

		public override IEnumerable<Coordinate> Reorder(IEnumerable<Coordinate> items)
		{
			// Sorts ascending by latitude; OrderBy is stable, so equal latitudes keep their input
			// order.
			return items.OrderBy(c => c.Latitude);
		}

		public override IElement GetTitleFloaterElement(IEnumerable<Coordinate> items, string title)
		{
			// Both branches build the same link; only the source of the output location differs.
			return Report == null ?
				 LocationUtils.GetExternalLocationsLink<Coordinate, CoordinateGoogleMapsGenerator, CoordinateKMLWriter>(items, title, ReportPath) :
				 LocationUtils.GetExternalLocationsLink<Coordinate, CoordinateGoogleMapsGenerator, CoordinateKMLWriter>(items, title, Report);
		}

		IElement GetGoogleMapLink(Coordinate c)
		{
			// Without an address, the cell is a grid split 0.8/0.2 between the coordinate text and
			// its Maps link; with one, that same grid is stacked above the address in red.
			if (!Report.IncludeMapAddress || !c.PositionAddress.HasContent)
				return new Grid(new ColumnDefs(0.8, 0.2), new Row(new StringElement(c.ToString()), LocationUtils.GetGoogleMapsLink(c)));

			return new Stack(
				Stack.OrientationType.Vertical,
				new Grid(new ColumnDefs(0.8, 0.2), new Row(new StringElement(c.ToString()), LocationUtils.GetGoogleMapsLink(c))),
				new StringElement(c.PositionAddress.Value, System.Drawing.Color.Red));
		}
	}
}
