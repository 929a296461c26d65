using System;
using System.Windows;
using System.Windows.Controls;
using Data.Fields;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing Location in a tableview.
    /// </summary>
    [TableLayout(typeof(Location))]
    internal class LocationTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationTableLayout" /> class.
        /// </summary>
        public LocationTableLayout() 
        {
            // Sets a row height of 50 for every row of this table; the Address, Name and
            // Description columns wrap words within that height.
            RowHeight = 50;
            // The array order is the order in which AddRange adds the columns, so Address comes
            // first and Map comes last.
            Columns.AddRange(new []
            {
                new ColumnLayout
                {
                    // Captions come from resource keys. Address is the only column that sets
                    // ValueFormatter, so FormatStreetAddress sets its cell text.
                    Name = "Address", Caption = Common.Resources.ResourceService.GetString("LocationAddress"),
                    Type = ColumnType.Text, ValueFormatter = FormatStreetAddress, Width = 150, WordWrap = true,
                },
                new ColumnLayout
                {
                    Name = "Position", Caption = Common.Resources.ResourceService.GetString("LocationPosition"), Type = ColumnType.Image,
                    Width = 135
                },
                new ColumnLayout
                {
                    Name = "Name", Caption = Common.Resources.ResourceService.GetString("GlobalName"), Type = ColumnType.Text, WordWrap = true
                },
                new ColumnLayout
                {
                    Name = "Description", Caption = Common.Resources.ResourceService.GetString("GlobalDescription"), Type = ColumnType.Text, WordWrap = true
                },
                new ColumnLayout
                {
                    Name = "Time", Caption = Common.Resources.ResourceService.GetString("LocationTime"), Type = ColumnType.Text 
                },
                new ColumnLayout 
                {
                    Name = "Type", Caption = Common.Resources.ResourceService.GetString("GlobalType"), Type = ColumnType.Image, Width = 50 
                },
                new ColumnLayout
                {
                    Name = "Category", Caption = Common.Resources.ResourceService.GetString("GlobalCategory"), Type = ColumnType.Text, Width = 70
                },
                new ColumnLayout
                {
                    Name = "RoadPosition", Caption = Common.Resources.ResourceService.GetString("LocationRoadPosition"), Type = ColumnType.Text, Width = 135
                },
                new ColumnLayout
                {
                    Name = "Precision", Caption = Common.Resources.ResourceService.GetString("LocationPrecision"), Type = ColumnType.Text, Width = 70
                },
                new ColumnLayout
                {
                    Name = "Map", Caption = Common.Resources.ResourceService.GetString("LocationMap"), Type = ColumnType.Text 
                },
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Formats the street address.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="multivalueindex">The multivalueindex.</param>
        /// <param name="text">The text.</param>
        /// <param name="imagekey">The image key.</param>
        private static void FormatStreetAddress(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            // A null value returns at once and leaves text and imagekey as the caller passed them.
            if (value == null)
            {
                return;
            }
            // Any non-null value that is not a SingleModelField<StreetAddress> is rejected with an
            // ArgumentException naming its runtime type.
            if (!(value is SingleModelField<StreetAddress>))
            {
                throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a SingleModelField<StreetAddress>", value.GetType().Name), "value");
            }
            // The field may hold no address, so Value is read once here and checked below.
            StreetAddress streetAddress = ((SingleModelField<StreetAddress>)value).Value;
            if (streetAddress != null)
            {
                // Only text is written, and imagekey is never changed by this formatter; when the
                // address is null, text keeps its incoming value.
                text = streetAddress.ShortFormat;
            }
           
        }

        #endregion
    }
}
