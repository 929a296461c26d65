namespace GlobalResources.Properties {
    
    
    public partial class Resources {
        
        public static string MultipleReportUpdateSettings {
            get {
                return ResourceManager.GetString("MultipleReportUpdateSettings", resourceCulture);
            }
        }
        
        public static string MultipleReportViewSorting {
            get {
                return ResourceManager.GetString("MultipleReportViewSorting", resourceCulture);
            }
        }
        
        public static string MultipleReportWord {
            get {
                return ResourceManager.GetString("MultipleReportWord", resourceCulture);
            }
        }
        
        public static string NetworkName {
            get {
                return ResourceManager.GetString("NetworkName", resourceCulture);
            }
        }
        
        public static string NodeCategoryMemory {
            get {
                return ResourceManager.GetString("NodeCategoryMemory", resourceCulture);
            }
        }
        
        public static string NodeIsAttachment {
            get {
                return ResourceManager.GetString("NodeIsAttachment", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryFileOwner {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryFileOwner", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedFileHeaderOffsetInDump {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedFileHeaderOffsetInDump", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedFileParentRecord {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedFileParentRecord", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderOffset {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderOffset", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderOwner {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderOwner", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderRecord {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedHeaderRecord", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedOwner {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedOwner", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedParent {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedParent", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedRecord {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryNamedRecord", resourceCulture);
            }
        }
        
        public static string NokiaDCT4NokiaDCT4FileSystemNodeDirectoryOwner {
            get {
                return ResourceManager.GetString("NokiaDCT4NokiaDCT4FileSystemNodeDirectoryOwner", resourceCulture);
            }
        }
        
        public static string NoteBody {
            get {
                return ResourceManager.GetString("NoteBody", resourceCulture);
            }
        }
        
        public static string NoteSummary {
            get {
                return ResourceManager.GetString("NoteSummary", resourceCulture);
            }
        }
        
        public static string NotesUntitled {
            get {
                return ResourceManager.GetString("NotesUntitled", resourceCulture);
            }
        }
        
        public static string NotNow {
            get {
                return ResourceManager.GetString("NotNow", resourceCulture);
            }
        }
        
        public static string NoValidLicenseFound {
            get {
                return ResourceManager.GetString("NoValidLicenseFound", resourceCulture);
            }
        }
        
        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }
        
        public static string OfflineMaps_T {
            get {
                return ResourceManager.GetString("OfflineMaps_T", resourceCulture);
            }
        }
        
        public static string OfflineMapsInaccessibleText1 {
            get {
                return ResourceManager.GetString("OfflineMapsInaccessibleText1", resourceCulture);
            }
        }
        
        public static string OfflineMapsInaccessibleText2 {
            get {
                return ResourceManager.GetString("OfflineMapsInaccessibleText2", resourceCulture);
            }
        }
        
        public static string OfflineMapsInaccessibleText3 {
            get {
                return ResourceManager.GetString("OfflineMapsInaccessibleText3", resourceCulture);
            }
        }
        
        public static string OfflineMapsInaccessibleText4 {
            get {
                return ResourceManager.GetString("OfflineMapsInaccessibleText4", resourceCulture);
            }
        }
        
        public static string OfflineMapsMenuTitle_D {
            get {
                return ResourceManager.GetString("OfflineMapsMenuTitle_D", resourceCulture);
            }
        }
        
        public static string OpenBBBackupKeyRetrieverCommandTitle {
            get {
                return ResourceManager.GetString("OpenBBBackupKeyRetrieverCommandTitle", resourceCulture);
            }
        }
        
        public static string OpenFileCommandWarningMessage {
            get {
                return ResourceManager.GetString("OpenFileCommandWarningMessage", resourceCulture);
            }
        }
        
        public static string OpenFileCommandWarningMessageTitle {
            get {
                return ResourceManager.GetString("OpenFileCommandWarningMessageTitle", resourceCulture);
            }
        }
        
        public static string OpenFileDialogTitle_D {
            get {
                return ResourceManager.GetString("OpenFileDialogTitle_D", resourceCulture);
            }
        }
        
        public static string OpenFileError_MSG {
            get {
                return ResourceManager.GetString("OpenFileError_MSG", resourceCulture);
            }
        }
        
        public static string OpenFileLocation {
            get {
                return ResourceManager.GetString("OpenFileLocation", resourceCulture);
            }
        }
        
        public static string OpenInNewTable {
            get {
                return ResourceManager.GetString("OpenInNewTable", resourceCulture);
            }
        }
        
        public static string OpenLACommandOldVersionMessage {
            get {
                return ResourceManager.GetString("OpenLACommandOldVersionMessage", resourceCulture);
            }
        }
        
        public static string OpenLAOptions {
            get {
                return ResourceManager.GetString("OpenLAOptions", resourceCulture);
            }
        }
        
        public static string OpenLASelectExtractions {
            get {
                return ResourceManager.GetString("OpenLASelectExtractions", resourceCulture);
            }
        }
        
        public static string OpenLAWindowTitle {
            get {
                return ResourceManager.GetString("OpenLAWindowTitle", resourceCulture);
            }
        }
        
        public static string OpenLAWithDataFiles {
            get {
                return ResourceManager.GetString("OpenLAWithDataFiles", resourceCulture);
            }
        }
        
        public static string OpenLAWithoutDataFiles {
            get {
                return ResourceManager.GetString("OpenLAWithoutDataFiles", resourceCulture);
            }
        }
        
        public static string OpenLinkAnalysisCommandNotInstalled {
            get {
                return ResourceManager.GetString("OpenLinkAnalysisCommandNotInstalled", resourceCulture);
            }
        }
        
        public static string OpenLinkAnalysisCommandOldVersion {
            get {
                return ResourceManager.GetString("OpenLinkAnalysisCommandOldVersion", resourceCulture);
            }
        }
        
        public static string OpenUrlError_MSG {
            get {
                return ResourceManager.GetString("OpenUrlError_MSG", resourceCulture);
            }
        }
        
        public static string OtherFiles {
            get {
                return ResourceManager.GetString("OtherFiles", resourceCulture);
            }
        }
        
        public static string OutOfMemoryException_MSG {
            get {
                return ResourceManager.GetString("OutOfMemoryException_MSG", resourceCulture);
            }
        }
        
        public static string PackedXmlReportIncludeUfedReader {
            get {
                return ResourceManager.GetString("PackedXmlReportIncludeUfedReader", resourceCulture);
            }
        }
        
        public static string PackedXmlReportNeedVerification {
            get {
                return ResourceManager.GetString("PackedXmlReportNeedVerification", resourceCulture);
            }
        }
        
        public static string PackedXmlReportSignatureVerificationFailed {
            get {
                return ResourceManager.GetString("PackedXmlReportSignatureVerificationFailed", resourceCulture);
            }
        }
        
        public static string PackedXmlReportSignatureVerified {
            get {
                return ResourceManager.GetString("PackedXmlReportSignatureVerified", resourceCulture);
            }
        }
        
        public static string ParsedDataSearchGpsPositions {
            get {
                return ResourceManager.GetString("ParsedDataSearchGpsPositions", resourceCulture);
            }
        }
        
        public static string PartyDatePlayed {
            get {
                return ResourceManager.GetString("PartyDatePlayed", resourceCulture);
            }
        }
        
        public static string PartyRoleEnumFrom {
            get {
                return ResourceManager.GetString("PartyRoleEnumFrom", resourceCulture);
            }
        }
        
        public static string PartyRoleEnumGeneral {
            get {
                return ResourceManager.GetString("PartyRoleEnumGeneral", resourceCulture);
            }
        }
        
        public static string PartyRoleEnumTo {
            get {
                return ResourceManager.GetString("PartyRoleEnumTo", resourceCulture);
            }
        }
        
        public static string PartySentTo {
            get {
                return ResourceManager.GetString("PartySentTo", resourceCulture);
            }
        }
        
        public static string PartyStatusEnumSent {
            get {
                return ResourceManager.GetString("PartyStatusEnumSent", resourceCulture);
            }
        }
        
        public static string PartyStatusEnumUnknown {
            get {
                return ResourceManager.GetString("PartyStatusEnumUnknown", resourceCulture);
            }
        }
        
        public static string PartyStatusEnumUnsent {
            get {
                return ResourceManager.GetString("PartyStatusEnumUnsent", resourceCulture);
            }
        }
        
        public static string PasswordAccount {
            get {
                return ResourceManager.GetString("PasswordAccount", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumAccounts {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumAccounts", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumAppInfo {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumAppInfo", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumAudio {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumAudio", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumBluetooth {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumBluetooth", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumBookmarks {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumBookmarks", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumCalendars {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumCalendars", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumCamera {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumCamera", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumContacts {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumContacts", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumCostMoney {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumCostMoney", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumDeviceAlarms {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumDeviceAlarms", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumDisplay {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumDisplay", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumLocations {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumLocations", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumMessages {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumMessages", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumMicrophone {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumMicrophone", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumNetwork {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumNetwork", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumPersonalInfo {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumPersonalInfo", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumPhoneCalls {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumPhoneCalls", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumPhotos {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumPhotos", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumReminders {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumReminders", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumSocialInfo {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumSocialInfo", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumStorage {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumStorage", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumUserDictionary {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumUserDictionary", resourceCulture);
            }
        }
        
        public static string PermissionCategoryEnumVoicemail {
            get {
                return ResourceManager.GetString("PermissionCategoryEnumVoicemail", resourceCulture);
            }
        }
        
        public static string PhoneActivationTime {
            get {
                return ResourceManager.GetString("PhoneActivationTime", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityAddress {
            get {
                return ResourceManager.GetString("PhoneBookEntityAddress", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityCar {
            get {
                return ResourceManager.GetString("PhoneBookEntityCar", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityCompany {
            get {
                return ResourceManager.GetString("PhoneBookEntityCompany", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityEmailAddress {
            get {
                return ResourceManager.GetString("PhoneBookEntityEmailAddress", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityFax {
            get {
                return ResourceManager.GetString("PhoneBookEntityFax", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityGeneral {
            get {
                return ResourceManager.GetString("PhoneBookEntityGeneral", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityHome {
            get {
                return ResourceManager.GetString("PhoneBookEntityHome", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityMobile {
            get {
                return ResourceManager.GetString("PhoneBookEntityMobile", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityNote {
            get {
                return ResourceManager.GetString("PhoneBookEntityNote", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityOther {
            get {
                return ResourceManager.GetString("PhoneBookEntityOther", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityPager {
            get {
                return ResourceManager.GetString("PhoneBookEntityPager", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityPhoneNumber {
            get {
                return ResourceManager.GetString("PhoneBookEntityPhoneNumber", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityProfilePicture {
            get {
                return ResourceManager.GetString("PhoneBookEntityProfilePicture", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityUnknown {
            get {
                return ResourceManager.GetString("PhoneBookEntityUnknown", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityUserID {
            get {
                return ResourceManager.GetString("PhoneBookEntityUserID", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityWebAddress {
            get {
                return ResourceManager.GetString("PhoneBookEntityWebAddress", resourceCulture);
            }
        }
        
        public static string PhoneBookEntityWork {
            get {
                return ResourceManager.GetString("PhoneBookEntityWork", resourceCulture);
            }
        }
        
        public static string PhoneEvidenceTitle_D {
            get {
                return ResourceManager.GetString("PhoneEvidenceTitle_D", resourceCulture);
            }
        }
        
        public static string Physical {
            get {
                return ResourceManager.GetString("Physical", resourceCulture);
            }
        }
        
        public static string PhysicalExtractionAnalyzerNoWMIService {
            get {
                return ResourceManager.GetString("PhysicalExtractionAnalyzerNoWMIService", resourceCulture);
            }
        }
        
        public static string PhysicalExtractionAnalyzerProgramFaildToInitialize {
            get {
                return ResourceManager.GetString("PhysicalExtractionAnalyzerProgramFaildToInitialize", resourceCulture);
            }
        }
        
        public static string PhysicalExtractionAnalyzerProgramFatalError {
            get {
                return ResourceManager.GetString("PhysicalExtractionAnalyzerProgramFatalError", resourceCulture);
            }
        }
        
        public static string PhysicalExtractionAnalyzerProgramUnhandledException {
            get {
                return ResourceManager.GetString("PhysicalExtractionAnalyzerProgramUnhandledException", resourceCulture);
            }
        }
        
        public static string PluginManagerDataIdentify {
            get {
                return ResourceManager.GetString("PluginManagerDataIdentify", resourceCulture);
            }
        }
        
        public static string PluginManagerPluginManagerTitle {
            get {
                return ResourceManager.GetString("PluginManagerPluginManagerTitle", resourceCulture);
            }
        }
        
        public static string PluginManagerRemovePlugin {
            get {
                return ResourceManager.GetString("PluginManagerRemovePlugin", resourceCulture);
            }
        }
        
        public static string PluginManagerRemovePluginTitle {
            get {
                return ResourceManager.GetString("PluginManagerRemovePluginTitle", resourceCulture);
            }
        }
        
        public static string PluginManagerSearch {
            get {
                return ResourceManager.GetString("PluginManagerSearch", resourceCulture);
            }
        }
        
        public static string PluginManagerUnknown {
            get {
                return ResourceManager.GetString("PluginManagerUnknown", resourceCulture);
            }
        }
        
        public static string PluginManagerValueParser {
            get {
                return ResourceManager.GetString("PluginManagerValueParser", resourceCulture);
            }
        }
        
        public static string PluginsAutomaticallyRunAddedPlugin {
            get {
                return ResourceManager.GetString("PluginsAutomaticallyRunAddedPlugin", resourceCulture);
            }
        }
        
        public static string PluginSelectorDialogTitle {
            get {
                return ResourceManager.GetString("PluginSelectorDialogTitle", resourceCulture);
            }
        }
        
        public static string PluginsUpdateWindow {
            get {
                return ResourceManager.GetString("PluginsUpdateWindow", resourceCulture);
            }
        }
        
        public static string PluginUpdateDescription_F1 {
            get {
                return ResourceManager.GetString("PluginUpdateDescription_F1", resourceCulture);
            }
        }
        
        public static string PluginUpdateFailedDescription_F1 {
            get {
                return ResourceManager.GetString("PluginUpdateFailedDescription_F1", resourceCulture);
            }
        }
        
        public static string PostChainPluginsEnabled {
            get {
                return ResourceManager.GetString("PostChainPluginsEnabled", resourceCulture);
            }
        }
        
        public static string PostDumpProcessing_T {
            get {
                return ResourceManager.GetString("PostDumpProcessing_T", resourceCulture);
            }
        }
        
        public static string PowerElementTypeEnumDevice {
            get {
                return ResourceManager.GetString("PowerElementTypeEnumDevice", resourceCulture);
            }
        }
        
        public static string PowerEventTypeEnumOff {
            get {
                return ResourceManager.GetString("PowerEventTypeEnumOff", resourceCulture);
            }
        }
        
        public static string PowerEventTypeEnumOn {
            get {
                return ResourceManager.GetString("PowerEventTypeEnumOn", resourceCulture);
            }
        }
        
        public static string PowerEventTypeEnumReset {
            get {
                return ResourceManager.GetString("PowerEventTypeEnumReset", resourceCulture);
            }
        }
        
        public static string PoweringEventElement {
            get {
                return ResourceManager.GetString("PoweringEventElement", resourceCulture);
            }
        }
        
        public static string PoweringEventEvent {
            get {
                return ResourceManager.GetString("PoweringEventEvent", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormCancel {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormCancel", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormChooseChain {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormChooseChain", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormConfirmChain {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormConfirmChain", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormContinue {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormContinue", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormCustomizeChain {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormCustomizeChain", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormPleaseConfirm {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormPleaseConfirm", resourceCulture);
            }
        }
        
        public static string PresentationAdvancedOpenFormTitle {
            get {
                return ResourceManager.GetString("PresentationAdvancedOpenFormTitle", resourceCulture);
            }
        }
        
        public static string PresentationCommandStripAttachersExportExportToExcelCommandExcelFileFilter {
            get {
                return ResourceManager.GetString("PresentationCommandStripAttachersExportExportToExcelCommandExcelFileFilter", resourceCulture);
            }
        }
        
        public static string PresentationCommandStripAttachersExportPathTooLongCaption {
            get {
                return ResourceManager.GetString("PresentationCommandStripAttachersExportPathTooLongCaption", resourceCulture);
            }
        }
        
        public static string PresentationCommandStripAttachersExportPathTooLongMessage {
            get {
                return ResourceManager.GetString("PresentationCommandStripAttachersExportPathTooLongMessage", resourceCulture);
            }
        }
        
        public static string PresentationConfigurationConfigurationPagesDisableCategorization {
            get {
                return ResourceManager.GetString("PresentationConfigurationConfigurationPagesDisableCategorization", resourceCulture);
            }
        }
        
        public static string PresentationConfigurationConfigurationPagesSortByTimeStamp {
            get {
                return ResourceManager.GetString("PresentationConfigurationConfigurationPagesSortByTimeStamp", resourceCulture);
            }
        }
        
        public static string PresentationConfigurationConfigurationWindowLoadConfiguration {
            get {
                return ResourceManager.GetString("PresentationConfigurationConfigurationWindowLoadConfiguration", resourceCulture);
            }
        }
        
        public static string PresentationConfigurationConfigurationWindowSaveConfiguration {
            get {
                return ResourceManager.GetString("PresentationConfigurationConfigurationWindowSaveConfiguration", resourceCulture);
            }
        }
        
        public static string PresentationDataBindingDataFilesMetaData {
            get {
                return ResourceManager.GetString("PresentationDataBindingDataFilesMetaData", resourceCulture);
            }
        }
        
        public static string PresentationDataBindingDataFilesSize {
            get {
                return ResourceManager.GetString("PresentationDataBindingDataFilesSize", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayConversationViewReportCommandsCreateReportCommand {
            get {
                return ResourceManager.GetString("PresentationDataDisplayConversationViewReportCommandsCreateReportCommand", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsDataSearchPageFailedToCreateSearchProvider {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsDataSearchPageFailedToCreateSearchProvider", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsDataSearchPageFailedToRemoveSearchProvider {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsDataSearchPageFailedToRemoveSearchProvider", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalData {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalData", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataContains {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataContains", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAfter {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAfter", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAs {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAs", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowBefore {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowBefore", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultEnd {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultEnd", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultStart {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultStart", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsFindWindowDummy {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsFindWindowDummy", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsRegexDescriptionWindowErrorDescription {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsRegexDescriptionWindowErrorDescription", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayHexDialogsShowAs {
            get {
                return ResourceManager.GetString("PresentationDataDisplayHexDialogsShowAs", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplaySearchResultsQuickFilter {
            get {
                return ResourceManager.GetString("PresentationDataDisplaySearchResultsQuickFilter", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesGenerateConversation {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesGenerateConversation", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewDeleted {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewDeleted", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewFilterImages {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewFilterImages", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewFilterImagesBmp {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewFilterImagesBmp", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewFilterImagesGif {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewFilterImagesGif", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewFilterImagesJpeg {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewFilterImagesJpeg", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewFilterImagesPng {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewFilterImagesPng", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewImageSizeFilterLarge {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewImageSizeFilterLarge", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewImageSizeFilterMedium {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewImageSizeFilterMedium", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewImageSizeFilterSmall {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewImageSizeFilterSmall", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewOnlyselcted {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewOnlyselcted", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewOnlyunselected {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewOnlyunselected", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesImageTableViewShowall {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesImageTableViewShowall", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesTableDataDisplayViewContent {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesTableDataDisplayViewContent", resourceCulture);
            }
        }
        
        public static string PresentationDataDisplayTablesTableDataDisplayViewContentTableViewTitle {
            get {
                return ResourceManager.GetString("PresentationDataDisplayTablesTableDataDisplayViewContentTableViewTitle", resourceCulture);
            }
        }
        
        public static string PresentationDebuggerPythonDebuggerWindowRun {
            get {
                return ResourceManager.GetString("PresentationDebuggerPythonDebuggerWindowRun", resourceCulture);
            }
        }
        
        public static string PresentationDebuggerPythonDebuggerWindowStep {
            get {
                return ResourceManager.GetString("PresentationDebuggerPythonDebuggerWindowStep", resourceCulture);
            }
        }
        
        public static string PresentationDebuggerPythonDebuggerWindowStepIn {
            get {
                return ResourceManager.GetString("PresentationDebuggerPythonDebuggerWindowStepIn", resourceCulture);
            }
        }
    }
}
