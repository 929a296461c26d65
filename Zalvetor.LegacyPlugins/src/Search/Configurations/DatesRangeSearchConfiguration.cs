/*
 * A dialog section that holds a searchable date range as two dates, each with a read-only caption
 * field beside it; layout and defaults come from attributes. Validate checks the lower bound, then
 * the upper bound, then their order, and stops at the first failure. Each failure returns a
 * localized message and the names of the fields to flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;
using Zalvetor.LegacyPlugins.Values;
using DateTimeFormat = Zalvetor.LegacyPlugins.DynamicDialog.Design.DateTimeFormat;

namespace Zalvetor.LegacyPlugins.Search.Configurations
{
    [SearchConfiguration("SearchConfigurationAttributeDatesRangeParameters")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Not Applicable")]
    public class DatesRangeSearchConfiguration : IDynamicDialogSection
    {
        [Field(Top = 17, Left = 75, Width = 210)]
        [DefaultDateTime("01/01/2000", "dd/MM/yyyy")]
        [DateTimeFormat(DynamicDialog.Design.DateTimeFormat.Short)]
        public DateTime MinDate { get; set; }

        /// <summary>
        /// Parsed with the invariant culture and an exact pattern, so the day and month order does
        /// not depend on the machine's locale.
        /// </summary>
        private static readonly DateTime MIN_DATE = DateTime.ParseExact("01/01/1980", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        [Text("TextAttributeMinDate")]
        [Field(Top = 20, Left = 10)]
        [ReadOnly(true)]
        public string MinDescription;

        [CurrentDateTime]
        [Field(Top = 42, Left = 75, Width = 210)]
        [DateTimeFormat(DynamicDialog.Design.DateTimeFormat.Short)]
        public DateTime MaxDate { get; set; }
        
        /// <summary>
        /// The upper limit is inclusive: a MaxDate equal to it passes, because only a strictly
        /// later date fails.
        /// </summary>
        private static readonly DateTime MAX_DATE = DateTime.ParseExact("01/01/2050", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        [Text("TextAttributeMaxDate")]
        [Field(Top = 45, Left = 10)]
        [ReadOnly(true)]
        public string MaxDateDescription;

        /// <summary>
        /// Only one error is reported per call. For example, a MinDate before MIN_DATE that is also
        /// after MaxDate returns only the MinDate message. On success, both out values are null, so
        /// callers must check the return value before using them.
        /// </summary>
        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (MinDate < MIN_DATE)
            {
                errorString = string.Format(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsMinimumDate"), MIN_DATE);
                problematicFieldNames = new string[] { "MinDate" };
                return false;
            }

            if (MaxDate > MAX_DATE)
            {
                errorString = string.Format(Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsMaximumDate"), MAX_DATE);
                problematicFieldNames = new string[] { "MaxDate" };
                return false;
            }

            // Reached only when both dates are within their limits. Equal dates pass, so a
            // single-day range is allowed. Both fields are named because either one may be the one
            // to change.
            if (MinDate > MaxDate)
            {
                errorString = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsMaximumDateAbove");
                problematicFieldNames = new string[] { "MinDate", "MaxDate" };
                return false;
            }

            errorString = null;
            problematicFieldNames = null;

            return true;
        }
    }
}
