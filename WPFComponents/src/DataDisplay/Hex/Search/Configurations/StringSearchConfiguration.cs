/*
 * Dialog section for a general string search, with a term field, a read-only label and a
 * case-sensitivity checkbox that is off by default.
 */
using System.Text;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;

namespace WPFComponents.DataDisplay.Hex.Search.Configurations
{
    [SearchConfiguration("SearchConfigurationAttributeStringParameters")]
    public class StringSearchConfiguration : IDynamicDialogSection
    {
        [Text("TextAttributeTerm")]
        [ReadOnly(true)]
        [Field(Top = 20, Left = 10)]
        public string TermDescription;

        #region Implementation of IDynamicDialogSection
        /// <summary>
        /// Unlike the ASCII section, no character range is checked and the term field has no input
        /// restriction. Only an empty term fails, naming the Term field; on success both out values
        /// are null.
        /// </summary>
        public bool Validate(out string errorString, out string[] problematicFieldNames)
        {
            if (string.IsNullOrEmpty(Term))
            {
                errorString = ResourceService.GetString(
                    "ClientDataDisplayHexDataDisplaySearchConfigurationsTermStringMustBeSpecified");
                problematicFieldNames = new[] { "Term" };
                return false;
            }
            errorString = null;
            problematicFieldNames = null;
            return true;
        }

        #endregion

        [Field(Top = 17, Left = 50, Width = 210)]
        public string Term { get; set; }

        [DefaultValue(false)]
        [Field(Top = 40, Left = 12)]
        [Text("TextAttributeCaseSensitive")]
        public bool CaseSensitive { get; set; }
    }
}
