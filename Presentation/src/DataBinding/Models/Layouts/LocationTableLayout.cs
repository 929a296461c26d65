/*
 * Defines the table layout for location records; the TableLayout attribute binds it to the
 * Location model. It sets the row height to 50 and adds ten columns; address, name and description
 * have WordWrap turned on. Position and type are typed Raw, and the rest are text columns. The
 * address column does not show its raw value: FormatStreetAddress turns the
 * SingleModelField<StreetAddress> it holds into the address's ShortFormat text.
 */
using System.Text;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Layouts;
using Layouts.Columns;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayoutAttribute(typeof(Data.Models.LocationModels.Location))]
    internal class LocationTableLayout : AbstractTableLayout
    {
        public LocationTableLayout()
        {
            // RowHeight is a layout-wide setting, so the value 50 applies to every row, not only
            // the wrapped columns.
            RowHeight = 50;
            // The columns are appended in array order. Time and Map set no width and keep the
            // default.
            Columns.AddRange(new ColumnLayout[] {
                new ColumnLayout()
                {
                    // Address is the only column here with a ValueFormatter.
                    Name = "Address",
                    Caption = ResourceService.GetString("LocationAddress"),
                    Type = ColumnType.TextColumn,
                    ValueFormatter = FormatStreetAddress,
                    Width = 150,
                    WordWrap = true
                },                
                new ColumnLayout()
                {
                    Name = "Position",
                    Caption = ResourceService.GetString("LocationPosition"),
                    Type = ColumnType.Raw,
                    Width = 135
                },
                new ColumnLayout()
                {
                    Name = "Name",
                    Caption = ResourceService.GetString("GlobalName"),
                    Type = ColumnType.TextColumn,
                    WordWrap = true
                },
                new ColumnLayout()
                {
                    Name = "Description",
                    Caption = ResourceService.GetString("GlobalDescription"),
                    Type = ColumnType.TextColumn,
                    WordWrap = true
                },
                new ColumnLayout()
                {
                    Name = "Time",
                    Caption = ResourceService.GetString("LocationTime"),
                    Type = ColumnType.TextColumn
                },
                new ColumnLayout()
                 {
                     Name = "Type",
                     Caption = ResourceService.GetString("GlobalType"),
                     Type = ColumnType.Raw,
                     Width = 50
                 },
                new ColumnLayout()
                 {
                     Name = "Category",
                     Caption = ResourceService.GetString("GlobalCategory"),
                     Type = ColumnType.TextColumn,
                     Width = 70
                 },
                new ColumnLayout()
                {
                    Name = "RoadPosition",
                    Caption = ResourceService.GetString("LocationRoadPosition"),
                    Type = ColumnType.TextColumn,
                    Width = 135
                },
                new ColumnLayout()
                {
                    Name = "Precision",
                    Caption = ResourceService.GetString("LocationPrecision"),
                    Type = ColumnType.TextColumn,
                    Width = 70
                },
                new ColumnLayout()
                {
                    Name = "Map",
                    Caption = ResourceService.GetString("LocationMap"),
                    Type = ColumnType.TextColumn,
                }
            });
        }
             
        /// <summary>
        /// Formatter callback for the address column. A null value returns without touching text.
        /// Any type other than SingleModelField&lt;StreetAddress&gt; throws ArgumentException
        /// naming the actual type. multivalueindex and imagekey are not used.
        /// </summary>
        private static void FormatStreetAddress(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            if (value == null) 
                return;
            if (!(value is SingleModelField<StreetAddress>))
            {
                throw new System.ArgumentException(
                    string.Format("Can't format object '{0}' because it is not a SingleModelField<StreetAddress>",
                                  value.GetType().Name), "value");
            }
            var singleStreetAddress = ((SingleModelField<StreetAddress>)value);
            // The wrapper can be present while its Value is null.
            var streetAddress = singleStreetAddress.Value;
            
            // When the wrapped address is null, text keeps whatever the caller passed in.
            if (streetAddress != null)
            {
                text = streetAddress.ShortFormat;
            }

        }
    }
}
