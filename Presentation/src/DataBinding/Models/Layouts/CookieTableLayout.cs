/*
 * Defines the table layout for browser cookie records; the TableLayout attribute binds it to the
 * Cookie model. It adds six columns: name, value, domain, path, creation time and expiry. Name and
 * value are the only columns typed Raw; the other four are text columns. Value gets the most width
 * at 300, domain 150, and the creation time and expiry columns 160 each. Name and path keep the
 * default width.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Resources;
using Data.Models;
using Layouts;
using Layouts.Columns;

namespace Presentation.DataBinding.Models.Layouts
{
         /// <summary>
         /// The attribute links this layout to the Cookie type.
         /// </summary>
         [TableLayoutAttribute(typeof(Data.Models.Cookie))]
        internal class CookieTableLayout: AbstractTableLayout
        {
            /// <summary>
            /// Builds the column set each time a layout is created; captions are looked up from
            /// resources at that point.
            /// </summary>
            public CookieTableLayout()
            {               
                // The columns are appended in array order.
                Columns.AddRange(new ColumnLayout[]{

                                     new ColumnLayout()
                                         {
                                             // Name and Value use ColumnType.Raw, unlike the
                                             // remaining columns, which use TextColumn.
                                             Name = "Name",
                                             Caption =ResourceService.GetString("GlobalName"),
                                             Type = ColumnType.Raw
                                         },
                                     new ColumnLayout()
                                         {
                                             Name = "Value",
                                             Caption = ResourceService.GetString("GlobalValue"),
                                             Type = ColumnType.Raw,
                                             Width = 300
                                         },
                                     new ColumnLayout()
                                         {
                                             Name = "Domain",
                                             Caption = ResourceService.GetString("CookieDomain"),
                                             Type = ColumnType.TextColumn,
                                             Width = 150
                                         },

                                     new ColumnLayout()
                                         {
                                             Name = "Path",
                                             Caption = ResourceService.GetString("GlobalPath"),
                                             Type = ColumnType.TextColumn
                                         },
                                     new ColumnLayout()
                                         {
                                             Name = "CreationTime",
                                             Caption =ResourceService.GetString("DataModelsCookieCreationTime"),
                                             Type = ColumnType.TextColumn,
                                             Width = 160
                                         },
                                     new ColumnLayout()
                                         {
                                             Name = "Expiry",
                                             Caption = ResourceService.GetString("CookieExpiry"),
                                             Type = ColumnType.TextColumn,
                                             Width = 160
                                         },
                                 });
            }
        }
    
}
