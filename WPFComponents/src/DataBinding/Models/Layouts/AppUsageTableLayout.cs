/*
 * Defines the table columns used to display ApplicationUsage records. The constructor adds six
 * columns in a fixed order. Each caption is looked up through ResourceService when the layout is
 * built, not when the table is drawn.
 */
using Common.Resources;
using Data.Models.ApplicationModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute tags this layout with the model type it lays out.
    /// </summary>
    [TableLayout(typeof(ApplicationUsage))]
    class AppUsageTableLayout : AbstractTableLayout
    {
        public AppUsageTableLayout()
        {
            // All six columns use ColumnType.String, including the counts and times, so they show
            // as text. The widths add up to 780 (180 + 100 + 100 + 120 + 120 + 160).
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // Names are string literals, not compile-time references, so they must be kept
                    // in step by hand with whatever they are matched against.
                    Name = "Name",
                    Caption = ResourceService.GetString("GlobalName"),
                    Type = ColumnType.String, Width = 180
                },
                new ColumnLayout
                {
                    Name = "LaunchCount",
                    Caption = ResourceService.GetString("ApplicationUsageLaunchCount"),
                    Type = ColumnType.String, Width = 100
                },
                new ColumnLayout
                {
                    Name = "ActivationCount",
                    Caption = ResourceService.GetString("ApplicationUsageActivationCount"),
                    Type = ColumnType.String, Width = 100
                },
                new ColumnLayout
                {
                    Name = "ActiveTime",
                    Caption = ResourceService.GetString("ApplicationUsageActiveTime"),
                    Type = ColumnType.String, Width = 120
                },
                new ColumnLayout
                {
                    Name = "BackgroundTime",
                    Caption = ResourceService.GetString("ApplicationUsageBackgroundTime"),
                    Type = ColumnType.String, Width = 120
                },
                new ColumnLayout
                {
                    Name = "Date",
                    Caption = ResourceService.GetString("GlobalDate"),
                    Type = ColumnType.String, Width = 160
                },
            });
        }
    }
}
