/*
 * Defines the dialog section for a hex byte search. Bytes is the input field, limited to hex
 * digits; BytesDescription is a read-only label; Validate checks the input before the search runs.
 */
using System.Text;

using Common.Resources;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;

namespace Presentation.DataDisplay.Hex.Search.Configurations
{
    [SearchConfiguration("SearchConfigurationAttributeHexBytesParameters")]
    public class HexBytesSearchConfiguration : IDynamicDialogSection
    {
        [Text("TextAttributeBytesHex")]
        [Field(Top = 20, Left = 10)]
        [ReadOnly(true)]
        public string BytesDescription;

        /// <summary>
        /// Rejects empty input, an odd number of characters, or any two-character pair that does
        /// not parse as a hex byte. Each rejection reports "Bytes" as the problem field. For
        /// example, "0A1F" passes as the bytes 0A and 1F, while "0A1" fails on its odd length.
        /// </summary>
        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (string.IsNullOrEmpty(Bytes))
            {
                errorString = ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsSearchBytesMustBeSpecified");
                problematicFieldNames = new string[] { "Bytes" };
                return false;
            }

            if ((Bytes.Length % 2) != 0)
            {
                errorString = ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsEvenNumberOfBytesRequired");
                problematicFieldNames = new string[] { "Bytes" };
                return false;
            }

            for (int i = 0; i < Bytes.Length; i += 2)
            {
                byte b;

                if (!byte.TryParse(Bytes.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out b))
                {
                    errorString = ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchConfigurationsInvalidBytesStringSpecified");
                    problematicFieldNames = new string[] { "Bytes" };
                    return false;
                }
            }

            // On success both out values are null.
            errorString = null;
            problematicFieldNames = null;

            return true;
        }

        [Field(Top = 17, Left = 120, Width = 155)]
        [Restrictions("[0-9a-fA-F]")]
        public string Bytes { get; set; }
    }
}
