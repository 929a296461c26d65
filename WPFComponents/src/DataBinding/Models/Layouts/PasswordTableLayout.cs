/*
 * Describes how Password records appear in a table: seven text columns for service, server,
 * account, data, label, access group and generic attribute. Every column is 100 wide except Data,
 * which is 200. Each caption is looked up by resource key, and the TableLayout attribute binds the
 * layout to the Password type.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a Password in a tableview.
    /// </summary>
    [TableLayout(typeof(Password))]
    internal class PasswordTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordTableLayout" /> class.
        /// </summary>
        public PasswordTableLayout() 
        {
            // No formatter is attached, so this layout does not change what any column shows; the
            // seven widths total 800 (six at 100 plus 200).
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // Account is the only column that uses a Password-specific resource key; the
                    // rest use Global keys that other layouts share.
                    Name = "Service", Caption = Common.Resources.ResourceService.GetString("GlobalService"), Type = ColumnType.Text, Width = 100
                },
                new ColumnLayout
                {
                    Name = "Server", Caption = Common.Resources.ResourceService.GetString("GlobalServer"), Type = ColumnType.Text, Width = 100
                },
                new ColumnLayout 
                {
                    Name = "Account", Caption = Common.Resources.ResourceService.GetString("PasswordAccount"), Type = ColumnType.Text, Width = 100
                },
                new ColumnLayout 
                {
                    Name = "Data", Caption = Common.Resources.ResourceService.GetString("GlobalData"), Type = ColumnType.Text, Width = 200
                },
                new ColumnLayout 
                {
                    Name = "Label", Caption = Common.Resources.ResourceService.GetString("GlobalLabel"), Type = ColumnType.Text, Width = 100
                },
                new ColumnLayout 
                {
                    Name = "AccessGroup", Caption = Common.Resources.ResourceService.GetString("GlobalAccessGroup"), Type = ColumnType.Text, Width = 100
                },
                new ColumnLayout 
                {
                    Name = "GenericAttribute", Caption = Common.Resources.ResourceService.GetString("GlobalGenericAttribute"), Type = ColumnType.Text, Width = 100
                },
            });
        }

        #endregion
    }
}
