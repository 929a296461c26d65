/*
 * Declares the grid layout used for UserAccount models. It has five text columns of 140 pixels
 * each, 700 in total, for username, password, service type, account name and server address, and
 * every row is 70 pixels high. Each column shows its field as plain display text, the password
 * included, under a caption drawn from localized resources.
 */
using Common.Resources;
using Data.Models.ContactModels;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
  [TableLayout(typeof(UserAccount))]
  class UserAccountTableLayout : AbstractTableLayout
  {
    public UserAccountTableLayout()
    {
      // The row height applies to every row in the table, not to a single column.
      RowHeight = 70;
      Columns.AddRange(new ColumnLayout[]
                         {
                           new ColumnLayout
                             {
                               // Each Name selects the model field that fills the column, and its
                               // caption is looked up separately by resource key.
                               Name = "Username",
                               Type = ColumnType.DisplayText,
                               Caption = ResourceService.GetString("GlobalUsername"),
                               Width = 140
                             },
                           new ColumnLayout
                             {
                               Name = "Password",
                               Type = ColumnType.DisplayText,
                               Caption = ResourceService.GetString("GlobalPassword"),
                               Width = 140
                             },
                           new ColumnLayout
                             { 
                               Name = "ServiceType", 
                               Type = ColumnType.DisplayText, 
                               Caption = ResourceService.GetString("UserAccountServiceType"),
                               Width = 140
                             },
                           new ColumnLayout
                             { 
                               Name = "AccountName", 
                               Type = ColumnType.DisplayText, 
                               Caption = ResourceService.GetString("UserAccountAccountName"), 
                               Width = 140
                             },
                           new ColumnLayout
                             { 
                               Name = "ServerAddress",
                               Type = ColumnType.DisplayText,
                               Caption = ResourceService.GetString("UserAccountServerAddress"),
                               Width = 140
                             }
                         });
    }
  }
}
