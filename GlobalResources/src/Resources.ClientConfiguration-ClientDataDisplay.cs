/*
 * Provides localized text for the client's configuration pages, configuration dialogs and data
 * display views as read-only static string properties on the partial class Resources. Each getter
 * passes its own name, as a string literal, to ResourceManager.GetString along with the class's
 * resourceCulture member, so on every line the key and the property name are the same text. None
 * of these members caches anything. Every read does a fresh lookup, and the text returned follows
 * whatever resourceCulture holds at that moment. The properties share no other state and need no
 * call order, so any of them can be read at any time.
 */
namespace GlobalResources.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// This is the first accessor of the DataFilesConfigurationPage keys. Getters are listed in
        /// case-insensitive alphabetical order of their keys; for example, HexView ...Application
        /// comes before ...ASCIIText even though uppercase S sorts before lowercase p by ordinal.
        /// Nothing in the code depends on this order, but keeping it makes an existing key easy to
        /// find and avoids adding the same one twice.
        /// </summary>
        public static string ClientConfigurationDataFilesConfigurationPageSignatureFilter { get { return ResourceManager.GetString("ClientConfigurationDataFilesConfigurationPageSignatureFilter", resourceCulture); } }
        /// <summary>
        /// The literal must be exactly the key stored in the resource data. If it were edited while
        /// the property kept its name, every caller would still compile, but the lookup would
        /// search for a different key and the mismatch would only show up at run time.
        /// </summary>
        public static string ClientConfigurationDataFilesConfigurationPageSignaturesCount { get { return ResourceManager.GetString("ClientConfigurationDataFilesConfigurationPageSignaturesCount", resourceCulture); } }
        /// <summary>
        /// The getter has no setter and no backing field. Assigning to the property does not
        /// compile, and the only way to change what it returns is to change the resource data or
        /// the culture passed in.
        /// </summary>
        public static string ClientConfigurationDataFilesConfigurationPageTagAs { get { return ResourceManager.GetString("ClientConfigurationDataFilesConfigurationPageTagAs", resourceCulture); } }
        /// <summary>
        /// Reading this property calls
        /// GetString("ClientConfigurationDataFilesConfigurationPageTitle", resourceCulture).
        /// Reading it twice calls GetString twice. If resourceCulture changes between the two
        /// reads, the second read returns the text for the new culture, while a string the caller
        /// stored from the first read keeps the old text.
        /// </summary>
        public static string ClientConfigurationDataFilesConfigurationPageTitle { get { return ResourceManager.GetString("ClientConfigurationDataFilesConfigurationPageTitle", resourceCulture); } }
        /// <summary>
        /// This is the only key in the DataIdentifyPluginsDialog family. Its name repeats a
        /// segment, which the code treats as ordinary characters, because keys are opaque strings
        /// to the lookup and no part of one is parsed.
        /// </summary>
        public static string ClientConfigurationDialogsDataIdentifyPluginsDialogDataIdentifyPlugins { get { return ResourceManager.GetString("ClientConfigurationDialogsDataIdentifyPluginsDialogDataIdentifyPlugins", resourceCulture); } }
        /// <summary>
        /// This key ends where the DataSignatureEditDialog keys begin, so it sorts directly before
        /// them. It is still a separate entry, and reading it has no effect on any of the longer
        /// keys that share its prefix.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignature { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignature", resourceCulture); } }
        /// <summary>
        /// AnyByte and AnyNibble are two independent keys. The shared prefix only groups them by
        /// name, and providing a translation for one leaves the other with whatever text the
        /// resource data holds for it.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogAnyByte { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogAnyByte", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogAnyNibble { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogAnyNibble", resourceCulture); } }
        /// <summary>
        /// Like every getter in this class, this one returns the stored text unchanged. Any choice
        /// about how or when the text is shown rests entirely with the code that reads the
        /// property.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogAreYouSure { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogAreYouSure", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogByte { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogByte", resourceCulture); } }
        /// <summary>
        /// Byte and Character are adjacent because of their letters alone. Adding a key that starts
        /// between them, such as one starting with "Bz", would belong between these two lines to
        /// keep the order.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogCharacter { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogCharacter", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogEditSignature { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogEditSignature", resourceCulture); } }
        /// <summary>
        /// The getter does no formatting or value substitution of its own. Any numbers or names a
        /// caller wants combined with this text must be added after the read.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogErrorInDataSignatureFormatAtOffset { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogErrorInDataSignatureFormatAtOffset", resourceCulture); } }
        /// <summary>
        /// The bare Footer key is separate from the FooterMaxOffset key below it. Each is looked up
        /// on its own, so an entry present for one culture may be absent for the other.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogFooter { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogFooter", resourceCulture); } }
        /// <summary>
        /// Paired with HeaderMaxOffset two entries later. The alphabetical order puts Footer keys
        /// ahead of Header keys, which is why the members of each pair are not next to each other.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogFooterMaxOffset { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogFooterMaxOffset", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogHeader { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogHeader", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogHeaderMaxOffset { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogHeaderMaxOffset", resourceCulture); } }
        /// <summary>
        /// InvalidFooterOffsetValue and InvalidHeaderOffsetValue follow the same
        /// Footer-before-Header ordering as the MaxOffset pair above. Every one of these keys is an
        /// independent lookup.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogInvalidFooterOffsetValue { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogInvalidFooterOffsetValue", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogInvalidHeaderOffsetValue { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogInvalidHeaderOffsetValue", resourceCulture); } }
        /// <summary>
        /// Help keys follow the same pattern: footer first, then header, each pointing at its own
        /// entry.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogMaxFooterOffsetHelp { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogMaxFooterOffsetHelp", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogMaxHeaderOffsetHelp { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogMaxHeaderOffsetHelp", resourceCulture); } }
        /// <summary>
        /// MustSpecifyHeaderFooterOrBoth and MustSpecifyName sort by the letter after
        /// "MustSpecify". A new MustSpecify key would be placed by that same comparison.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogMustSpecifyHeaderFooterOrBoth { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogMustSpecifyHeaderFooterOrBoth", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogMustSpecifyName { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogMustSpecifyName", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogName { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogName", resourceCulture); } }
        /// <summary>
        /// The literal copies the property name character for character, including letter case,
        /// which is the pattern every getter in this class follows. Case-insensitive ordering puts
        /// it after the Name key and before RemoveSignatures.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialognone { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialognone", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignatureEditDialogRemoveSignatures { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogRemoveSignatures", resourceCulture); } }
        /// <summary>
        /// This is the last of the DataSignatureEditDialog keys. Anything sorting after
        /// "EditDialog" but before "s" of "Signatures" would go between this line and the next.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatureEditDialogUnknownErrorInDataSignatureFormat { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatureEditDialogUnknownErrorInDataSignatureFormat", resourceCulture); } }
        /// <summary>
        /// ClientConfigurationDialogsDataSignatures differs from the earlier
        /// ClientConfigurationDialogsDataSignature only by the trailing "s". They are two unrelated
        /// entries, each resolved on its own by GetString.
        /// </summary>
        public static string ClientConfigurationDialogsDataSignatures { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignatures", resourceCulture); } }
        public static string ClientConfigurationDialogsDataSignaturesDialogUse { get { return ResourceManager.GetString("ClientConfigurationDialogsDataSignaturesDialogUse", resourceCulture); } }
        /// <summary>
        /// Only two FileSystemDumpConfigurationPage keys appear. Each follows the same one-line
        /// pattern: the property name is repeated as the literal and resourceCulture is passed
        /// through untouched.
        /// </summary>
        public static string ClientConfigurationFileSystemDumpConfigurationPageAddDelExtension { get { return ResourceManager.GetString("ClientConfigurationFileSystemDumpConfigurationPageAddDelExtension", resourceCulture); } }
        public static string ClientConfigurationFileSystemDumpConfigurationPageSaveDeletedFiles { get { return ResourceManager.GetString("ClientConfigurationFileSystemDumpConfigurationPageSaveDeletedFiles", resourceCulture); } }
        /// <summary>
        /// This key sorts before every GeneralConfigurationPage key because "Analytics" compares
        /// below "Page". It belongs to the GeneralConfiguration prefix but not to the page
        /// subgroup.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationAnalyticsPhoneDigits { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationAnalyticsPhoneDigits", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageAnalyticsChanged { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageAnalyticsChanged", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageAutoCheckHashes { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageAutoCheckHashes", resourceCulture); } }
        /// <summary>
        /// Keys ending in Title form pairs with a shorter key of the same stem, as AutoCheckHashes
        /// does here. A caller that needs both texts makes two separate lookups, and either one can
        /// be changed without touching the other.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationPageAutoCheckHashesTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageAutoCheckHashesTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageAutoNotifyOnSession { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageAutoNotifyOnSession", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageCalculateHighlights { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageCalculateHighlights", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageChangeLanguage { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageChangeLanguage", resourceCulture); } }
        /// <summary>
        /// ChangeLanguage and ChangeLanguageTitle are resolved independently against the same
        /// resourceCulture. When both are read back to back, they reflect the same culture unless
        /// that member is changed between the two reads.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationPageChangeLanguageTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageChangeLanguageTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageChangeUtc { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageChangeUtc", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageChangeUtcTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageChangeUtcTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageCheckAllEntities { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageCheckAllEntities", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageDisableHighlights { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageDisableHighlights", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageDisableHighlightsTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageDisableHighlightsTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageDump { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageDump", resourceCulture); } }
        /// <summary>
        /// This Export key is distinct from the ImportAndExportConfigurationPageExport key further
        /// down. Identical suffixes under different prefixes never refer to the same entry, because
        /// the whole name is the key.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationPageExport { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageExport", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageHighLightsCalculation { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageHighLightsCalculation", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageLanguage { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageLanguage", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageLocalization { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageLocalization", resourceCulture); } }
        /// <summary>
        /// Like all getters here, this one returns whatever text the resource data holds for the
        /// key under resourceCulture. What that text says, and how callers use it, is not decided
        /// in this class.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationPageOriginalTimeZoneValue { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageOriginalTimeZoneValue", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageReportsFolder { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageReportsFolder", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageReportsFolderName { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageReportsFolderName", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageSessionsTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageSessionsTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageTimeZoneSettings { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettings", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageTimeZoneSettingsTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettingsTitle", resourceCulture); } }
        public static string ClientConfigurationGeneralConfigurationPageViewsTitle { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationPageViewsTitle", resourceCulture); } }
        /// <summary>
        /// WindowRestartRequired sorts after every GeneralConfigurationPage key because "Window"
        /// compares above "Page". It closes the GeneralConfiguration group.
        /// </summary>
        public static string ClientConfigurationGeneralConfigurationWindowRestartRequired { get { return ResourceManager.GetString("ClientConfigurationGeneralConfigurationWindowRestartRequired", resourceCulture); } }
        /// <summary>
        /// This starts the HexViewConfigurationPage keys, the largest group in the file. Each key,
        /// from AddressText to Type, is looked up with the same culture value as every other
        /// getter.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageAddressText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageAddressText", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageApplication { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageApplication", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageASCIIText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageASCIIText", resourceCulture); } }
        /// <summary>
        /// Background and BackgroundColor are separate keys. The longer one is not derived from the
        /// shorter, and each needs its own entry in the resource data.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageBackground { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageBackground", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageBackgroundColor { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageBackgroundColor", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageBookmarksBackground { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageBookmarksBackground", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageBookmarksText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageBookmarksText", resourceCulture); } }
        /// <summary>
        /// Keys in this group are ordered purely by their letters, so entries with unrelated stems
        /// sit next to each other. That ordering says nothing about how the texts relate.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageCallLogDuration { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageCallLogDuration", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageColorSettings { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageColorSettings", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactAddress { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactAddress", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactCompany { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactCompany", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactEmail { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactEmail", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactName { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactName", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactNote { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactNote", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageContactWebAddress { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageContactWebAddress", resourceCulture); } }
        /// <summary>
        /// The getter passes the name exactly as written, including its run of capital letters.
        /// Resource keys are stored and compared as complete strings, not split into words.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageDisplayFFStrings { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageDisplayFFStrings", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageDrawSeperationLines { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageDrawSeperationLines", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageFileChunkBackground { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageFileChunkBackground", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageFileChunkText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageFileChunkText", resourceCulture); } }
        /// <summary>
        /// Reading this property resolves "ClientConfigurationHexViewConfigurationPageFont". The
        /// ReportConfigurationPageFont property resolves a different key, so the two can carry
        /// different text even though both names end in Font.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageFont { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageFont", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageGeneral { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageGeneral", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageHexText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageHexText", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageHighlightsBackground { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageHighlightsBackground", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageHighlightsText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageHighlightsText", resourceCulture); } }
        /// <summary>
        /// This is an ordinary string lookup. The property returns text, not a number or a setting
        /// value, and any value the text refers to must be handled by the code that reads it.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageInfoNumbersBase { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageInfoNumbersBase", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageOther { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageOther", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPagePhone { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPagePhone", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPagePhoneNumber { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPagePhoneNumber", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageSelectedFileChunkBackground { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageSelectedFileChunkBackground", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageSelectedFileChunkText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageSelectedFileChunkText", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageSelection { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageSelection", resourceCulture); } }
        /// <summary>
        /// SeparatingLines and the earlier DrawSeperationLines are distinct keys spelled exactly as
        /// their literals show. A lookup succeeds only for the precise spelling stored in the
        /// resource data.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageSeparatingLines { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageSeparatingLines", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageShowAddress { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageShowAddress", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageShowASCIIView { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageShowASCIIView", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageSMSText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageSMSText", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageText { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageText", resourceCulture); } }
        /// <summary>
        /// Text and TextColor, like Background and BackgroundColor, are independent keys that
        /// happen to share a stem.
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageTextColor { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageTextColor", resourceCulture); } }
        public static string ClientConfigurationHexViewConfigurationPageTimeStamp { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageTimeStamp", resourceCulture); } }
        /// <summary>
        /// This is the last HexView key. The next group starts with ImportAndExport, which sorts
        /// after HexView because "I" follows "H".
        /// </summary>
        public static string ClientConfigurationHexViewConfigurationPageType { get { return ResourceManager.GetString("ClientConfigurationHexViewConfigurationPageType", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageDataFilesSettings { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageDataFilesSettings", resourceCulture); } }
        /// <summary>
        /// Within ImportAndExportConfigurationPage, Export sorts before the longer
        /// ExportInstructions and ExportSettings keys. A string that is a prefix of another always
        /// sorts first in this ordering.
        /// </summary>
        public static string ClientConfigurationImportAndExportConfigurationPageExport { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageExport", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageExportInstructions { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageExportInstructions", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageExportSettings { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageExportSettings", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageHexViewerSettings { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageHexViewerSettings", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageImport { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageImport", resourceCulture); } }
        /// <summary>
        /// The literal repeats the property name exactly as it stands. Renaming the property to a
        /// different spelling would require an identical change here and in the resource data, or
        /// the lookup would target a key with no entry.
        /// </summary>
        public static string ClientConfigurationImportAndExportConfigurationPageImportInstructuions { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageImportInstructuions", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageImportSettings { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageImportSettings", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageReportSettings { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageReportSettings", resourceCulture); } }
        public static string ClientConfigurationImportAndExportConfigurationPageSelectType { get { return ResourceManager.GetString("ClientConfigurationImportAndExportConfigurationPageSelectType", resourceCulture); } }
        /// <summary>
        /// InvalidExtensionSpecified and InvalidTagAsSpecified sit directly under the
        /// ClientConfiguration prefix, not inside a page group. They appear here only because
        /// "Invalid" sorts between "ImportAndExport" and "Report".
        /// </summary>
        public static string ClientConfigurationInvalidExtensionSpecified { get { return ResourceManager.GetString("ClientConfigurationInvalidExtensionSpecified", resourceCulture); } }
        public static string ClientConfigurationInvalidTagAsSpecified { get { return ResourceManager.GetString("ClientConfigurationInvalidTagAsSpecified", resourceCulture); } }
        /// <summary>
        /// This starts the ReportConfigurationPage keys. Their getters share the pattern used
        /// throughout: the name is used as the key, the current resourceCulture is passed, and
        /// nothing is stored.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageAlignment { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageAlignment", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageAlwaysGenerateXmlReport { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageAlwaysGenerateXmlReport", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageBrowse { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageBrowse", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageClearLogo { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageClearLogo", resourceCulture); } }
        /// <summary>
        /// ClearLogo and ClearLogoTitle are another stem-and-Title pair, resolved by two
        /// independent calls to GetString.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageClearLogoTitle { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageClearLogoTitle", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageDefaultValue { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageDefaultValue", resourceCulture); } }
        /// <summary>
        /// DefaultValue and DefaultValueSimple are separate entries, and reading one never triggers
        /// a lookup of the other.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageDefaultValueSimple { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageDefaultValueSimple", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageDisplayInReport { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageDisplayInReport", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageEmptyListOfPossibleValues { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageEmptyListOfPossibleValues", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageErrorFailedToImportLogoFile { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageErrorFailedToImportLogoFile", resourceCulture); } }
        /// <summary>
        /// This key differs from HexViewConfigurationPageFont only in its prefix. Changing the text
        /// stored for one has no effect on the other.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageFont { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageFont", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageFontSize { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageFontSize", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageHeight { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageHeight", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageKeepLinksToExternalFiles { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageKeepLinksToExternalFiles", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageListOfFields { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageListOfFields", resourceCulture); } }
        /// <summary>
        /// ListOfPossibleValues sorts after ListOfFields because "P" follows "F". The
        /// EmptyListOfPossibleValues key earlier in the group is a third, unrelated entry.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageListOfPossibleValues { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageListOfPossibleValues", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageMandatory { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageMandatory", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageOptionalInformationSettings { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageOptionalInformationSettings", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageOrganizationLogo { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageOrganizationLogo", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPagePDFReport { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPagePDFReport", resourceCulture); } }
        /// <summary>
        /// Each getter in this group makes the lookup when read, not when the class loads. A
        /// culture set before the first read is honoured without any extra step.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPagePreserveRatio { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPagePreserveRatio", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageReportFormats { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageReportFormats", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageSetCustomSize { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageSetCustomSize", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageShowLogoInReportHeader { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageShowLogoInReportHeader", resourceCulture); } }
        /// <summary>
        /// ShowTextAboveLogo and ShowTextBelowLogo follow ShowLogoInReportHeader by letter order.
        /// Each is its own key with its own translation.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageShowTextAboveLogo { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageShowTextAboveLogo", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageShowTextBelowLogo { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageShowTextBelowLogo", resourceCulture); } }
        public static string ClientConfigurationReportConfigurationPageWidth { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageWidth", resourceCulture); } }
        /// <summary>
        /// XMLReport ends the ReportConfigurationPage keys. The PDFReport key above it is
        /// independent, even though the two names differ only in their leading letters.
        /// </summary>
        public static string ClientConfigurationReportConfigurationPageXMLReport { get { return ResourceManager.GetString("ClientConfigurationReportConfigurationPageXMLReport", resourceCulture); } }
        /// <summary>
        /// SelectSignature sits directly under the ClientConfiguration prefix and sorts between
        /// Report and TableExport by its first letter.
        /// </summary>
        public static string ClientConfigurationSelectSignature { get { return ResourceManager.GetString("ClientConfigurationSelectSignature", resourceCulture); } }
        /// <summary>
        /// The TableExportConfigurationPage keys sort CommaSeparator, Encoding, Seperator,
        /// TabSeparator, compared as whole strings, case-insensitively and letter by letter.
        /// </summary>
        public static string ClientConfigurationTableExportConfigurationPageCommaSeparator { get { return ResourceManager.GetString("ClientConfigurationTableExportConfigurationPageCommaSeparator", resourceCulture); } }
        public static string ClientConfigurationTableExportConfigurationPageEncoding { get { return ResourceManager.GetString("ClientConfigurationTableExportConfigurationPageEncoding", resourceCulture); } }
        /// <summary>
        /// The literal keeps the property's own spelling, so the resource data must contain an
        /// entry under exactly this text for the lookup to find it.
        /// </summary>
        public static string ClientConfigurationTableExportConfigurationPageSeperator { get { return ResourceManager.GetString("ClientConfigurationTableExportConfigurationPageSeperator", resourceCulture); } }
        public static string ClientConfigurationTableExportConfigurationPageTabSeparator { get { return ResourceManager.GetString("ClientConfigurationTableExportConfigurationPageTabSeparator", resourceCulture); } }
        /// <summary>
        /// This starts the ClientDataDisplay keys. They come after every ClientConfiguration key
        /// because "ClientD" sorts above "ClientC", so new ClientDataDisplay entries belong at the
        /// end of this list.
        /// </summary>
        public static string ClientDataDisplayDataFilesDisplayTableView { get { return ResourceManager.GetString("ClientDataDisplayDataFilesDisplayTableView", resourceCulture); } }
        /// <summary>
        /// The DumpInfoDisplay keys are read the same way as the configuration keys. Every read
        /// resolves the key afresh against resourceCulture, and the returned string is a value the
        /// caller owns.
        /// </summary>
        public static string ClientDataDisplayDumpInfoDisplayContent { get { return ResourceManager.GetString("ClientDataDisplayDumpInfoDisplayContent", resourceCulture); } }
        public static string ClientDataDisplayDumpInfoDisplayDeletedItems { get { return ResourceManager.GetString("ClientDataDisplayDumpInfoDisplayDeletedItems", resourceCulture); } }
        public static string ClientDataDisplayDumpInfoDisplayDeviceInfo { get { return ResourceManager.GetString("ClientDataDisplayDumpInfoDisplayDeviceInfo", resourceCulture); } }
        /// <summary>
        /// ExtractionLog is the last key in this alphabetical run. A new DumpInfoDisplay key
        /// sorting after it would go below this line, keeping the getter, literal and name
        /// identical as on every other line.
        /// </summary>
        public static string ClientDataDisplayDumpInfoDisplayExtractionLog { get { return ResourceManager.GetString("ClientDataDisplayDumpInfoDisplayExtractionLog", resourceCulture); } }
    }
}
