/*
 * Declares the fixed grid columns for ApplicationUsage records, which the TableLayout attribute
 * ties to this layout class. The constructor fills the inherited Columns list once, with six
 * columns whose captions come from localized resources.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Layouts;

using Common.Resources;
using Data.Models.ApplicationModels;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof(ApplicationUsage))]
    class AppUsageTableLayout : AbstractTableLayout
    {
        public AppUsageTableLayout()
        {
            // Columns are added in display order with fixed widths, widest for the name at 180 and
            // the date at 160. Every column is typed as String, including the counts and times.
            Columns.AddRange(new[] {
                new ColumnLayout{ Name = "Name", Caption = ResourceService.GetString("GlobalName"), Type = global::Layouts.ColumnType.String, Width = 180 },
                new ColumnLayout{ Name = "LaunchCount", Caption = ResourceService.GetString("ApplicationUsageLaunchCount"), Type = global::Layouts.ColumnType.String, Width = 100 },
                new ColumnLayout{ Name = "ActivationCount", Caption = ResourceService.GetString("ApplicationUsageActivationCount"), Type = global::Layouts.ColumnType.String, Width = 100 },
                new ColumnLayout{ Name = "ActiveTime", Caption = ResourceService.GetString("ApplicationUsageActiveTime"), Type = global::Layouts.ColumnType.String, Width = 120 },
                new ColumnLayout{ Name = "BackgroundTime", Caption = ResourceService.GetString("ApplicationUsageBackgroundTime"), Type = global::Layouts.ColumnType.String, Width = 120 },  
                new ColumnLayout{ Name = "Date", Caption = ResourceService.GetString("GlobalDate"), Type = global::Layouts.ColumnType.String, Width = 160 }
            });
        }
        
    }
}
