/*
 * Defines four text columns for Voicemail records (sender, name, timestamp and duration), each
 * with a caption from the resources.
 */
using System.Windows;
using Data.Models.TelephonyModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a Voicemail in a tableview.
    /// </summary>
    [TableLayout(typeof(Voicemail))]
    internal class VoicemailTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VoicemailTableLayout" /> class.
        /// </summary>
        public VoicemailTableLayout() 
        {
            // From, Name and Duration are 120 wide and Timestamp is 160, for 520 in all; no
            // formatter or row height is set.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // Every caption here uses a shared Global resource key, so the same header
                    // text appears in other layouts that use those keys.
                    Name = "From", Caption = Common.Resources.ResourceService.GetString("GlobalFrom"), Type = ColumnType.Text, Width = 120
                },
                new ColumnLayout
                {
                    Name = "Name", Caption = Common.Resources.ResourceService.GetString("GlobalName"), Type = ColumnType.Text, Width = 120
                },
                new ColumnLayout
                {
                    Name = "Timestamp", Caption = Common.Resources.ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 160
                },
                new ColumnLayout
                {
                    Name = "Duration", Caption = Common.Resources.ResourceService.GetString("GlobalDuration"), Type = ColumnType.Text, Width = 120
                },
            });
        }

        #endregion
    }
}
