/*
 * Dialog section for a hex byte search, with an input field restricted to hex digits, a read-only
 * label, and a Validate method that checks the digits form whole bytes.
 */
using System.Globalization;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;

namespace WPFComponents.DataDisplay.Hex.Search.Configurations
{
    [SearchConfiguration("SearchConfigurationAttributeHexBytesParameters")]
    public class HexBytesSearchConfiguration : IDynamicDialogSection
    {
        [Restrictions(@"[0-9a-fA-F]")]
        [Field(Top = 17, Left = 120, Width = 155)]
        public string Bytes { get; set; }

        [Field(Top = 20, Left = 10)]
        [ReadOnly(true)]
        [Text("TextAttributeBytesHex")]
        public string BytesDescription;

        #region Implementation of IDynamicDialogSection

        /// <summary>
        /// Checks in order that the text is non-empty, has an even number of digits, and that every
        /// two-character pair parses as a hex byte. The first failure sets a localized message and
        /// names the Bytes field; on success both out values are null.
        /// </summary>
        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (string.IsNullOrEmpty(Bytes))
            {
                errorString = ResourceService.GetString(
                    "ClientDataDisplayHexDataDisplaySearchConfigurationsSearchBytesMustBeSpecified");
                problematicFieldNames = new[] { "Bytes" };
                return false;
            }
            // Each byte takes two digits: "ABC" fails here, while "0A1F" goes on to the pair loop.
            if (Bytes.Length % 2 != 0)
            {
                errorString = ResourceService.GetString(
                    "ClientDataDisplayHexDataDisplaySearchConfigurationsEvenNumberOfBytesRequired");
                problematicFieldNames = new[] { "Bytes" };
                return false;
            }
            // Steps two characters at a time: "0A1F" checks "0A" (10) and "1F" (31), and a pair
            // such as "0G" fails to parse.
            for (int i = 0; i < Bytes.Length; i += 2)
            {
                byte hexValue;
                if (!byte.TryParse(Bytes.Substring(i, 2),
                                   NumberStyles.AllowHexSpecifier | NumberStyles.AllowTrailingWhite |
                                   NumberStyles.AllowLeadingWhite, null, out hexValue))
                {
                    errorString = ResourceService.GetString(
                        "ClientDataDisplayHexDataDisplaySearchConfigurationsInvalidBytesStringSpecified");
                    problematicFieldNames = new[] { "Bytes" };
                    return false;
                }
            }
            errorString = null;
            problematicFieldNames = null;
            return true;
        }

        #endregion
    }
}
