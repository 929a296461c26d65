/*
 * Shows UserAccount records as a table of five text columns (username, password, service type,
 * account name and server address), each 140 wide with a localized caption. Rows are set to 70
 * high, the tallest row height among these layouts.
 */
using System.Windows;
using Data.Models.ContactModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a UserAccount in a tableview.
    /// </summary>
    [TableLayout(typeof(UserAccount))]
    internal class UserAccountTableLayout : AbstractTableLayout
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UserAccountTableLayout" /> class.
        /// </summary>
        public UserAccountTableLayout()
        {
            // Set before the columns are added; no column here wraps words, and the height applies
            // to every row.
            RowHeight = 70;
            Columns.AddRange(new []
            {
                new ColumnLayout 
                {
                    // Type is given before Caption here, but the order of properties in an object
                    // initializer does not change the result; the five widths total 700.
                    Name = "Username", Type = ColumnType.Text, Caption = Common.Resources.ResourceService.GetString("GlobalUsername"), Width = 140
                },
                new ColumnLayout 
                {
                    Name = "Password", Type = ColumnType.Text, Caption = Common.Resources.ResourceService.GetString("GlobalPassword"), Width = 140
                },
                new ColumnLayout 
                {
                    Name = "ServiceType", Type = ColumnType.Text, Caption = Common.Resources.ResourceService.GetString("UserAccountServiceType"), Width = 140
                },
                new ColumnLayout 
                {
                    Name = "AccountName", Type = ColumnType.Text, Caption = Common.Resources.ResourceService.GetString("UserAccountAccountName"), Width = 140
                },
                new ColumnLayout 
                {
                    Name = "ServerAddress", Type = ColumnType.Text, Caption = Common.Resources.ResourceService.GetString("UserAccountServerAddress"), Width = 140
                },
            });
        }

        #endregion
    }
}
