/*
 * Gives SIMData records a three-column table of category, name and value, all plain text with
 * captions from the resources.
 */
using System.Windows;
using Data.Models.TelephonyModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a SIMData in a tableview.
    /// </summary>
    [TableLayout(typeof(SIMData))]
    internal class SIMDataTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SIMDataTableLayout" /> class.
        /// </summary>
        public SIMDataTableLayout() 
        {
            // Category is 120 wide and Name and Value are 200 each, for 520 in all.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // All three captions use shared Global resource keys, and no column has a
                    // formatter.
                    Name = "Category", Caption = Common.Resources.ResourceService.GetString("GlobalCategory"), Type = ColumnType.Text, Width = 120
                },
                new ColumnLayout
                {
                    Name = "Name", Caption = Common.Resources.ResourceService.GetString("GlobalName"), Type = ColumnType.Text, Width = 200
                },
                new ColumnLayout
                {
                    Name = "Value", Caption = Common.Resources.ResourceService.GetString("GlobalValue"), Type = ColumnType.Text, Width = 200
                },
            });
        }

        #endregion
    }
}
