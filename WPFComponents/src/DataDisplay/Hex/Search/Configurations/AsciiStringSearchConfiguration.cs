/*
 * Dialog section for an ASCII term search. It has a term field whose input restriction allows the
 * printable range from space to tilde, a read-only label and a case-sensitivity checkbox that is
 * off by default; Validate checks the term.
 */
using System.Linq;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;

namespace WPFComponents.DataDisplay.Hex.Search.Configurations
{
    [SearchConfiguration("SearchConfigurationAttributeStringParametersASCII")]
    public class AsciiStringSearchConfiguration : IDynamicDialogSection
    {
        [Restrictions(@"[ -~]")]
        [Field(Top = 17, Left = 50, Width = 210)]
        public string Term { get; set; }

        [Text("TextAttributeTerm")]
        [ReadOnly(true)]
        [Field(Top = 20, Left = 10)]
        public string AsciiTermDescription;

        [DefaultValue(false)]
        [Text("TextAttributeCaseSensitive")]
        [Field(Top = 40, Left = 12)]
        public bool CaseSensitive { get; set; }

        #region Implementation of IDynamicDialogSection

        /// <summary>
        /// Fails on an empty term or on any character above 127, naming the Term field as the
        /// problem; on success both out values are null.
        /// </summary>
        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (string.IsNullOrEmpty(Term))
            {
                errorString = ResourceService.GetString(
                    "ClientDataDisplayHexDataDisplaySearchConfigurationsAsciiTermStringMustBeSpecified");
                problematicFieldNames = new[] { "Term" };
                return false;
            }
            // Allow only 0-127 ASCII range
            if (Term.Any(c => c != (c & 0x7F)))
            {
                errorString = ResourceService.GetString(
                    "ClientDataDisplayHexDataDisplaySearchConfigurationsTermStringShouldNotIncludeNonAsciiChars");
                problematicFieldNames = new[] { "Term" };
                return false;
            }
            errorString = null;
            problematicFieldNames = null;
            return true;
        }
        #endregion
    }
}
