namespace GlobalResources.Properties {
    public partial class Resources {
        public static string ClientWorkspaceDefaultMenuStripCreateNew {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripCreateNew", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripCreateNewSearch {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripCreateNewSearch", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripCreateNewValue {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripCreateNewValue", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripDeactivate {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripDeactivate", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripDeactivateTooltip {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripDeactivateTooltip", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripDumpFileSystem {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripDumpFileSystem", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripEdit {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripEdit", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripEnterNewLicense {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripEnterNewLicense", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripExit {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripExit", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripExportTokens {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripExportTokens", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripExtract {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripExtract", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripFile {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripFile", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripFindInParsedData {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripFindInParsedData", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripFindNext {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripFindNext", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripGenerateReport {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripGenerateReport", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripHelp {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripHelp", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripImageCarving {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripImageCarving", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripiosManual {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripiosManual", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripLicense {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripLicense", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripLoadSession {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripLoadSession", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripManual {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripManual", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripOpen {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripOpen", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripOpenAdvanced {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripOpenAdvanced", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripOpenAsDevice {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripOpenAsDevice", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPluginManager {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPluginManager", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPlugins {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPlugins", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPython {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPython", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPythonDebugScript {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPythonDebugScript", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPythonManual {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPythonManual", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPythonRunScript {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPythonRunScript", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPythonRunScriptDebug {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPythonRunScriptDebug", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripPythonShell {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripPythonShell", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripReadDataFromUFED {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripReadDataFromUFED", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripRecent {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripRecent", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripReleaseNotes {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripReleaseNotes", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripReport {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripReport", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripRunPlugin {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripRunPlugin", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripRunPluginUpdateVersion {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripRunPluginUpdateVersion", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripSaveSession {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripSaveSession", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripScanMalware {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripScanMalware", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripSettings {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripSettings", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripShowDongleDetails {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripShowDongleDetails", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripShowLicenseDetails {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripShowLicenseDetails", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripShowWelcomeScreen {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripShowWelcomeScreen", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripSplitWindows {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripSplitWindows", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripStringCarving {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripStringCarving", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripTomTom {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripTomTom", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripTomTomExport {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripTomTomExport", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripTomTomImport {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripTomTomImport", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripTools {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripTools", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripTraceWindow {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripTraceWindow", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripUpdateSignatureDatabase {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripUpdateSignatureDatabase", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripUpdateSignatureDatabaseFromFile {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripUpdateSignatureDatabaseFromFile", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripUSBDump {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripUSBDump", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripVerifyImages {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripVerifyImages", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultMenuStripView {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripView", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripDumpFileSystem {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripDumpFileSystem", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripFindInParsedData {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripFindInParsedData", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripFindNext {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripFindNext", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripGenerateReport {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripGenerateReport", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripOpen {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripOpen", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripReadDataFromUFED {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripReadDataFromUFED", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultToolStripSplitWindows {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultToolStripSplitWindows", resourceCulture);
            }
        }
        public static string ClientWorkspaceDefaultWorkItemErrorDragFiles {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultWorkItemErrorDragFiles", resourceCulture);
            }
        }
        public static string ClientWorkspaceProjectTreeViewControlCollapseAll {
            get {
                return ResourceManager.GetString("ClientWorkspaceProjectTreeViewControlCollapseAll", resourceCulture);
            }
        }
        public static string ClientWorkspaceProjectTreeViewControlExpandAll {
            get {
                return ResourceManager.GetString("ClientWorkspaceProjectTreeViewControlExpandAll", resourceCulture);
            }
        }
        public static string ClientWorkspaceWelcomeViewContentWelcome {
            get {
                return ResourceManager.GetString("ClientWorkspaceWelcomeViewContentWelcome", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionCaption {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionCaption", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDescriptionBullet1 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDescriptionBullet1", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDescriptionBullet2 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDescriptionBullet2", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDescriptionBullet3 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDescriptionBullet3", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDescriptionBullet4 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDescriptionBullet4", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDescriptionTitle {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDescriptionTitle", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionDidYouKnow {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionDidYouKnow", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionForMoreDetails {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionForMoreDetails", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionLearnHow {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionLearnHow", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionShowOnStartup {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionShowOnStartup", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionTranslationDescription1 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionTranslationDescription1", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionTranslationDescription2 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionTranslationDescription2", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionTranslationDescription3 {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionTranslationDescription3", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionTranslationTitle {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionTranslationTitle", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionWatchDemo {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionWatchDemo", resourceCulture);
            }
        }
        public static string CloudAnalyzerIntroductionWatchTutorial {
            get {
                return ResourceManager.GetString("CloudAnalyzerIntroductionWatchTutorial", resourceCulture);
            }
        }
        public static string ColumnDescriptorEntityBookmarkColumnName {
            get {
                return ResourceManager.GetString("ColumnDescriptorEntityBookmarkColumnName", resourceCulture);
            }
        }
        public static string ColumnDescriptorIndexColumnName {
            get {
                return ResourceManager.GetString("ColumnDescriptorIndexColumnName", resourceCulture);
            }
        }
        public static string ComponentsColorPickerColorPlateStandardColors {
            get {
                return ResourceManager.GetString("ComponentsColorPickerColorPlateStandardColors", resourceCulture);
            }
        }
        public static string ComponentsColorPickerColorPlateThemeColors {
            get {
                return ResourceManager.GetString("ComponentsColorPickerColorPlateThemeColors", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusBy {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusBy", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusPlugin {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusPlugin", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusPluginIsVerified {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusPluginIsVerified", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVerifyStateBad {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVerifyStateBad", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVerifyStateDevelopment {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVerifyStateDevelopment", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVerifyStateInternal {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVerifyStateInternal", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVerifyStateSigned {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVerifyStateSigned", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVerifyStateVerified {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVerifyStateVerified", resourceCulture);
            }
        }
        public static string ComponentsPluginStatusVersion {
            get {
                return ResourceManager.GetString("ComponentsPluginStatusVersion", resourceCulture);
            }
        }
        public static string ComponentsProjectSelectorProjectSelectorComboNoProjectsLoaded {
            get {
                return ResourceManager.GetString("ComponentsProjectSelectorProjectSelectorComboNoProjectsLoaded", resourceCulture);
            }
        }
        public static string ComponentsPropertiesViewComponentsPropertiesViewGeneralCategory {
            get {
                return ResourceManager.GetString("ComponentsPropertiesViewComponentsPropertiesViewGeneralCategory", resourceCulture);
            }
        }
        public static string ComponentsPropertiesViewComponentsPropertiesViewGeneralDescription {
            get {
                return ResourceManager.GetString("ComponentsPropertiesViewComponentsPropertiesViewGeneralDescription", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreview100_Zoom {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreview100%Zoom", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreviewFitPage {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreviewFitPage", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreviewFitTwoPages {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreviewFitTwoPages", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreviewNextPage {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreviewNextPage", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreviewPreviousPage {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreviewPreviousPage", resourceCulture);
            }
        }
        public static string ComponentsTableViewTableViewPrintPreviewTitle {
            get {
                return ResourceManager.GetString("ComponentsTableViewTableViewPrintPreviewTitle", resourceCulture);
            }
        }
        public static string ComponentsThumbnailViewThumbnailViewControlLoadingThumbnails {
            get {
                return ResourceManager.GetString("ComponentsThumbnailViewThumbnailViewControlLoadingThumbnails", resourceCulture);
            }
        }
        public static string ComponentsVirtualListViewVirtualListViewControlcopyToolStripMenuItem {
            get {
                return ResourceManager.GetString("ComponentsVirtualListViewVirtualListViewControlcopyToolStripMenuItem", resourceCulture);
            }
        }
        public static string ComponentsVirtualListViewVirtualListViewControlrowToolStripMenuItem {
            get {
                return ResourceManager.GetString("ComponentsVirtualListViewVirtualListViewControlrowToolStripMenuItem", resourceCulture);
            }
        }
        public static string ComunicationPort_C {
            get {
                return ResourceManager.GetString("ComunicationPort_C", resourceCulture);
            }
        }
        public static string ConfidenceFilterTooltip_D {
            get {
                return ResourceManager.GetString("ConfidenceFilterTooltip_D", resourceCulture);
            }
        }
        public static string ConfigurationConfigurationPagesPostChainPluginsConfigurationPageAddPlugins {
            get {
                return ResourceManager.GetString("ConfigurationConfigurationPagesPostChainPluginsConfigurationPageAddPlugins", resourceCulture);
            }
        }
        public static string ConfigurationConfigurationPagesPostChainPluginsConfigurationPageFilter {
            get {
                return ResourceManager.GetString("ConfigurationConfigurationPagesPostChainPluginsConfigurationPageFilter", resourceCulture);
            }
        }
        public static string ConfigurationConfigurationPagesPostChainPluginsConfigurationPageRemovePlugins {
            get {
                return ResourceManager.GetString("ConfigurationConfigurationPagesPostChainPluginsConfigurationPageRemovePlugins", resourceCulture);
            }
        }
        public static string ConfigurationSettingsWindowLoadSettingsToolTip {
            get {
                return ResourceManager.GetString("ConfigurationSettingsWindowLoadSettingsToolTip", resourceCulture);
            }
        }
        public static string ConfigurationWindowWarningLoadConfig {
            get {
                return ResourceManager.GetString("ConfigurationWindowWarningLoadConfig", resourceCulture);
            }
        }
        public static string ContactAddress {
            get {
                return ResourceManager.GetString("ContactAddress", resourceCulture);
            }
        }
        public static string ContactAddresses {
            get {
                return ResourceManager.GetString("ContactAddresses", resourceCulture);
            }
        }
        public static string ContactEmails {
            get {
                return ResourceManager.GetString("ContactEmails", resourceCulture);
            }
        }
        public static string ContactEntries {
            get {
                return ResourceManager.GetString("ContactEntries", resourceCulture);
            }
        }
        public static string ContactEntry {
            get {
                return ResourceManager.GetString("ContactEntry", resourceCulture);
            }
        }
        public static string ContactLastTimeContacted {
            get {
                return ResourceManager.GetString("ContactLastTimeContacted", resourceCulture);
            }
        }
        public static string ContactName {
            get {
                return ResourceManager.GetString("ContactName", resourceCulture);
            }
        }
        public static string ContactNote {
            get {
                return ResourceManager.GetString("ContactNote", resourceCulture);
            }
        }
        public static string ContactNotes {
            get {
                return ResourceManager.GetString("ContactNotes", resourceCulture);
            }
        }
        public static string ContactOrganization {
            get {
                return ResourceManager.GetString("ContactOrganization", resourceCulture);
            }
        }
        public static string ContactOrganizations {
            get {
                return ResourceManager.GetString("ContactOrganizations", resourceCulture);
            }
        }
        public static string ContactOtherEntries {
            get {
                return ResourceManager.GetString("ContactOtherEntries", resourceCulture);
            }
        }
        public static string ContactPhoneNumbersAndEmails {
            get {
                return ResourceManager.GetString("ContactPhoneNumbersAndEmails", resourceCulture);
            }
        }
        public static string ContactPhones {
            get {
                return ResourceManager.GetString("ContactPhones", resourceCulture);
            }
        }
        public static string ContactPhoto {
            get {
                return ResourceManager.GetString("ContactPhoto", resourceCulture);
            }
        }
        public static string ContactPhotos {
            get {
                return ResourceManager.GetString("ContactPhotos", resourceCulture);
            }
        }
        public static string ContactTimesContacted {
            get {
                return ResourceManager.GetString("ContactTimesContacted", resourceCulture);
            }
        }
        public static string ContactTypeEnumFollower {
            get {
                return ResourceManager.GetString("ContactTypeEnumFollower", resourceCulture);
            }
        }
        public static string ContactTypeEnumFollowing {
            get {
                return ResourceManager.GetString("ContactTypeEnumFollowing", resourceCulture);
            }
        }
        public static string ContactTypeEnumFollowingAndFollower {
            get {
                return ResourceManager.GetString("ContactTypeEnumFollowingAndFollower", resourceCulture);
            }
        }
        public static string ContactTypeEnumUnknown {
            get {
                return ResourceManager.GetString("ContactTypeEnumUnknown", resourceCulture);
            }
        }
        public static string ContentManagerPasswordPrompt {
            get {
                return ResourceManager.GetString("ContentManagerPasswordPrompt", resourceCulture);
            }
        }
        public static string ConversationControlDefineOrder {
            get {
                return ResourceManager.GetString("ConversationControlDefineOrder", resourceCulture);
            }
        }
        public static string ConversationControlNewestMessagesFirst {
            get {
                return ResourceManager.GetString("ConversationControlNewestMessagesFirst", resourceCulture);
            }
        }
        public static string ConversationControlOldestMessagesFirst {
            get {
                return ResourceManager.GetString("ConversationControlOldestMessagesFirst", resourceCulture);
            }
        }
        public static string ConversationControlSelectUnselect {
            get {
                return ResourceManager.GetString("ConversationControlSelectUnselect", resourceCulture);
            }
        }
        public static string ConversationDataDisplayViewContentTitle {
            get {
                return ResourceManager.GetString("ConversationDataDisplayViewContentTitle", resourceCulture);
            }
        }
        public static string ConversationViewTitleWith {
            get {
                return ResourceManager.GetString("ConversationViewTitleWith", resourceCulture);
            }
        }
        public static string CookieDomain {
            get {
                return ResourceManager.GetString("CookieDomain", resourceCulture);
            }
        }
        public static string CookieExpiry {
            get {
                return ResourceManager.GetString("CookieExpiry", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorDecodeImport {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorDecodeImport", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorExport {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorExport", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorExportSysConfig {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorExportSysConfig", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorImport {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorImport", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorImportXMLFormat {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorImportXMLFormat", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorIO {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorIO", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorIOImport {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorIOImport", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorPermissions {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorPermissions", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorReadPermissions {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorReadPermissions", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorSpecifiedFileExist {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorSpecifiedFileExist", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceErrorUnknown {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceErrorUnknown", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceImportErrors {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceImportErrors", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceImportVersion {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceImportVersion", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceInvalidRootElement {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceInvalidRootElement", resourceCulture);
            }
        }
        public static string CoreConfigurationConfigurationServiceInvalidVersionAttribute {
            get {
                return ResourceManager.GetString("CoreConfigurationConfigurationServiceInvalidVersionAttribute", resourceCulture);
            }
        }
        public static string CoreDataFilesDataFileCategoryDescriptorAccessed {
            get {
                return ResourceManager.GetString("CoreDataFilesDataFileCategoryDescriptorAccessed", resourceCulture);
            }
        }
        public static string CoreDataFilesDataFileCategoryDescriptorCreated {
            get {
                return ResourceManager.GetString("CoreDataFilesDataFileCategoryDescriptorCreated", resourceCulture);
            }
        }
        public static string CoreDataFilesDataFileCategoryDescriptorDeleted {
            get {
                return ResourceManager.GetString("CoreDataFilesDataFileCategoryDescriptorDeleted", resourceCulture);
            }
        }
        public static string CoreDataFilesDataFileCategoryDescriptorModified {
            get {
                return ResourceManager.GetString("CoreDataFilesDataFileCategoryDescriptorModified", resourceCulture);
            }
        }
    }
}
