/*
 * Defines the table layout for Password models as seven text columns: service, server, account,
 * data, label, access group and a generic attribute. Each column is captioned from localized
 * resources.
 */
using Layouts;
using Layouts.ServiceProviders;
using Common.Resources;
using Data.Models;

namespace Presentation.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute ties this layout to the Password model type.
    /// </summary>
    [TableLayout(typeof(Password))]
    internal class PasswordTableLayout: AbstractTableLayout
    {
        public PasswordTableLayout()
        {
            // Every column is 100 wide except Data, which gets 200. Unlike the chat layout,
            // RowHeight is not set here, so rows keep the base class height.
            Columns.AddRange(
                new ColumnLayout
                {
                    Name = "Service",
                    Caption = ResourceService.GetString("GlobalService"),
                    Type = ColumnType.Text,
                    Width = 100
                }, new ColumnLayout
                {
                    Name = "Server",
                    Caption = ResourceService.GetString("GlobalServer"),
                    Type = ColumnType.Text,
                    Width = 100
                }, new ColumnLayout
                {
                    Name = "Account",
                    Caption = ResourceService.GetString("PasswordAccount"),
                    Type = ColumnType.Text,
                    Width = 100
                }, new ColumnLayout
                {
                    Name = "Data",
                    Caption = ResourceService.GetString("GlobalData"),
                    Type = ColumnType.Text,
                    Width = 200
                }, new ColumnLayout
                {
                    Name = "Label",
                    Caption = ResourceService.GetString("GlobalLabel"),
                    Type = ColumnType.Text,
                    Width = 100
                }, new ColumnLayout
                {
                    Name = "AccessGroup",
                    Caption = ResourceService.GetString("GlobalAccessGroup"),
                    Type = ColumnType.Text,
                    Width = 100
                }, new ColumnLayout
                {
                    Name = "GenericAttribute",
                    Caption = ResourceService.GetString("GlobalGenericAttribute"),
                    Type = ColumnType.Text,
                    Width = 100
                });	
        }
    }
}
