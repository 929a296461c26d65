/*
 * Lays out Journey models as a table with an expand button column, name, source and a waypoint
 * summary. The button column's formatter always shows the localized "Expand" label. Its click
 * handler opens a modal JourneyDialog for the journey behind the clicked row. Waypoints are
 * rendered by JourneyVM.FormatWaypoints.
 */
using System;
using Data.Fields;
using Data.Models.LocationModels;
using Layouts;
using Common.Resources;
using ViewModels;
using WPFComponents.ModelViewers;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(Journey))]
	internal class JourneyTableLayout : AbstractTableLayout
	{
		public JourneyTableLayout()
		{
			// The button column is a generic ColumnLayout over the table's Row type, so it can
			// carry a ColumnButtonClicked handler. Its Name comes from ColumnButton.Name, not a
			// model field.
			Columns.AddRange(new[]
			{
				new ColumnLayout<Components.TableView.Model.Row>
				{
					Name=ColumnButton.Name,
					Caption=ResourceService.GetString("GlobalExpand"),
					Type=ColumnType.Button,
					Width=60,
					ValueFormatter = FormatClickButton,
					ColumnButtonClicked = ElementClicked
				},
				new ColumnLayout {Name = "Name",  Caption = ResourceService.GetString("GlobalName"),  Type = ColumnType.Text, Width = 180},
				new ColumnLayout {Name = "Source", Caption = ResourceService.GetString("GlobalSource"),  Type = ColumnType.Text, Width = 180},
				new ColumnLayout {Name = "WayPoints", Caption = ResourceService.GetString("JourneyWayPoints"), Type = ColumnType.Text, ValueFormatter=FormatWaypoints, Width = 420}
			});
		}

		/// <summary>
		/// A null value leaves the cell text unchanged, and any type other than
		/// MultiModelField&lt;Location&gt; throws ArgumentException.
		/// </summary>
		static void FormatWaypoints(object value, int multivalueindex, ref string text, ref string imagekey)
		{
			if (value == null)
			{
				return;
			}

			if (!(value is MultiModelField<Location>))
			{
				throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a MultiModelField<Location>", value.GetType().Name), "value");
			}
			var ml = (MultiModelField<Location>) value;

			text = JourneyVM.FormatWaypoints(ml);
		}

		/// <summary>
		/// Does nothing unless the clicked object is a ModelRow whose Model is a Journey.
		/// ShowDialog blocks until the dialog closes.
		/// </summary>
		private static void ElementClicked(object obj)
		{
			var row = obj as ModelRow;
			if (row != null)
			{
				var journey = row.Model as Journey;
				if (journey != null)
				{
					var dialog = new JourneyDialog { Journey = journey };
					dialog.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Ignores the cell value and writes the same localized caption used as the column header.
		/// </summary>
		private static void FormatClickButton(object value,  int multiValueIndex, ref string text, ref string imageKey)
		{
			text = ResourceService.GetString("GlobalExpand");
		}
	}
}
