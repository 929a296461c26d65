namespace GlobalResources.Properties {
    public partial class Resources {
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowNothingFound {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowNothingFound", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowNothingFoundTitle {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowNothingFoundTitle", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowOccurrencesReplaced {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowOccurrencesReplaced", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowRegularExpressions {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowRegularExpressions", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowReplace {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowReplace", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceAll {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceAll", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceAllTitle {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceAllTitle", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceTitle {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceTitle", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceWith {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowReplaceWith", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowSearchHiddenText {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowSearchHiddenText", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowSearchInSelection {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowSearchInSelection", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowSearchUp {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowSearchUp", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowUnexpectedSearchError {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowUnexpectedSearchError", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowUse {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowUse", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsFindReplaceWindowWildcards {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsFindReplaceWindowWildcards", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsPluginTypePickerWindowDataIdentifierPlugin {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsPluginTypePickerWindowDataIdentifierPlugin", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsPluginTypePickerWindowSearchPlugin {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsPluginTypePickerWindowSearchPlugin", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsPluginTypePickerWindowSelectPluginType {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsPluginTypePickerWindowSelectPluginType", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsPluginTypePickerWindowValueParserPlugin {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsPluginTypePickerWindowValueParserPlugin", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsSavePluginWindowExist {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsSavePluginWindowExist", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsSavePluginWindowFileName {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsSavePluginWindowFileName", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsSavePluginWindowPluginsDirectory {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsSavePluginWindowPluginsDirectory", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorDialogsSavePluginWindowSavePlugin {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorDialogsSavePluginWindowSavePlugin", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorIndent {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorIndent", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorListMembers {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorListMembers", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorParameterInfo {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorParameterInfo", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorPluginCompiledSuccessfully {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorPluginCompiledSuccessfully", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorPluginCompileErrors {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorPluginCompileErrors", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorPluginEditor {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorPluginEditor", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorPluginFileSaved {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorPluginFileSaved", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorQuickInfo {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorQuickInfo", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorSaveToFile {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorSaveToFile", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorUncomment {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorUncomment", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorUnknownError {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorUnknownError", resourceCulture);
            }
        }
        
        public static string ClientPluginsPluginEditorUnnamed {
            get {
                return ResourceManager.GetString("ClientPluginsPluginEditorUnnamed", resourceCulture);
            }
        }
        
        public static string ClientProjectTreeProjectDataFileGoToFile {
            get {
                return ResourceManager.GetString("ClientProjectTreeProjectDataFileGoToFile", resourceCulture);
            }
        }
        
        public static string ClientProjectTreeProjectTreeNodeFileSystemBaseDateModified {
            get {
                return ResourceManager.GetString("ClientProjectTreeProjectTreeNodeFileSystemBaseDateModified", resourceCulture);
            }
        }
        
        public static string ClientProjectTreeProjectTreeNodeFileSystemBaseSize {
            get {
                return ResourceManager.GetString("ClientProjectTreeProjectTreeNodeFileSystemBaseSize", resourceCulture);
            }
        }
        
        public static string ClientProjectTreeProjectTreeNodeReportNewReport {
            get {
                return ResourceManager.GetString("ClientProjectTreeProjectTreeNodeReportNewReport", resourceCulture);
            }
        }
        
        public static string ClientProjectTreeProjectTreeNodeReportNewReportTitle {
            get {
                return ResourceManager.GetString("ClientProjectTreeProjectTreeNodeReportNewReportTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesDataFilesDataFilesServiceFailedToLoadDataFiles {
            get {
                return ResourceManager.GetString("ClientServicesDataFilesDataFilesServiceFailedToLoadDataFiles", resourceCulture);
            }
        }
        
        public static string ClientServicesDataFilesDataFilesServiceLoadingDataFiles {
            get {
                return ResourceManager.GetString("ClientServicesDataFilesDataFilesServiceLoadingDataFiles", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderAnalyzingFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderAnalyzingFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFailedToAnalyzeFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFailedToAnalyzeFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFailedToLoadFileSystemAnalyzer {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFailedToLoadFileSystemAnalyzer", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFailedToLoadFileSystemDumps {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFailedToLoadFileSystemDumps", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFailedToLoadFileSystemReader {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFailedToLoadFileSystemReader", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFailedToReadFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFailedToReadFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderDialogChooseFileType {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderDialogChooseFileType", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderDialogFileType {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderDialogFileType", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderServiceFailedToLoadDump {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderServiceFailedToLoadDump", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderServiceFailedToLoadDumpFormatted {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderServiceFailedToLoadDumpFormatted", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderServiceLoadedSuccessfully {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderServiceLoadedSuccessfully", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileLoaderServiceLoadingFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileLoaderServiceLoadingFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderAnalyzingFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderAnalyzingFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderFailedToLoadFileSystemDumps {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderFailedToLoadFileSystemDumps", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderFailedToLoadFileSystemReader {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderFailedToLoadFileSystemReader", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderFailedToReadFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderFailedToReadFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderLoadingDumps {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderLoadingDumps", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileSystemLoaderLoadingFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileSystemLoaderLoadingFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeBinaryFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeBinaryFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeBinaryFileDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeBinaryFileDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeBlackBerryFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeBlackBerryFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeBlackBerryFileDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeBlackBerryFileDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeNokiaPMFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeNokiaPMFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeNokiaPMFileDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeNokiaPMFileDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeSonyEricssonFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeSonyEricssonFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeSonyErricsonfileDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeSonyErricsonfileDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeTomTomFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeTomTomFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderFileTypeTomTomfileDescription {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderFileTypeTomTomfileDescription", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderLoadingFile {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderLoadingFile", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderNokiaPMLoaderLoadingPM {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderNokiaPMLoaderLoadingPM", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderNotSupported {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderNotSupported", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderNotSupportedTitle {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderNotSupportedTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesFileLoaderOutOfMemory {
            get {
                return ResourceManager.GetString("ClientServicesFileLoaderOutOfMemory", resourceCulture);
            }
        }
        
        public static string ClientServicesFileSystemDumpFileSystemDumpServiceCountingFiles {
            get {
                return ResourceManager.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceCountingFiles", resourceCulture);
            }
        }
        
        public static string ClientServicesFileSystemDumpFileSystemDumpServiceDumpedFilesToDisk {
            get {
                return ResourceManager.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceDumpedFilesToDisk", resourceCulture);
            }
        }
        
        public static string ClientServicesFileSystemDumpFileSystemDumpServiceDumpingFileSystem {
            get {
                return ResourceManager.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceDumpingFileSystem", resourceCulture);
            }
        }
        
        public static string ClientServicesFileSystemDumpFileSystemDumpServiceFailedToWriteFile {
            get {
                return ResourceManager.GetString("ClientServicesFileSystemDumpFileSystemDumpServiceFailedToWriteFile", resourceCulture);
            }
        }
        
        public static string ClientServicesProgressDialogProgressDialogWindowExistingFolder {
            get {
                return ResourceManager.GetString("ClientServicesProgressDialogProgressDialogWindowExistingFolder", resourceCulture);
            }
        }
        
        public static string ClientServicesProgressDialogProgressDialogWindowExistingFolderTitle {
            get {
                return ResourceManager.GetString("ClientServicesProgressDialogProgressDialogWindowExistingFolderTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesProgressDialogProgressDialogWindowPathTooLong {
            get {
                return ResourceManager.GetString("ClientServicesProgressDialogProgressDialogWindowPathTooLong", resourceCulture);
            }
        }
        
        public static string ClientServicesProgressDialogProgressDialogWindowPleaseWait {
            get {
                return ResourceManager.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait", resourceCulture);
            }
        }
        
        public static string ClientServicesProjectTreeProjectTreeLoaderLoadingDataFilesTree {
            get {
                return ResourceManager.GetString("ClientServicesProjectTreeProjectTreeLoaderLoadingDataFilesTree", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowBrowse {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowBrowse", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowErrorInvalidPath {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowErrorInvalidPath", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowErrorLongPath {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowErrorLongPath", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowErrorValue {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowErrorValue", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowFolderNotExist {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowFolderNotExist", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowGenerate {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowGenerate", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowGenerateANewReport {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowGenerateANewReport", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowName {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowName", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowPaths {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowPaths", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowReportFile {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowReportFile", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowReportFileTitle {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowReportFileTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowSectionsSelection {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowSectionsSelection", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowSelected {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowSelected", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowUseCustomSelection {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowUseCustomSelection", resourceCulture);
            }
        }
        
        public static string ClientServicesReportReportPropertiesWindowUserFields {
            get {
                return ResourceManager.GetString("ClientServicesReportReportPropertiesWindowUserFields", resourceCulture);
            }
        }
        
        public static string ClientServicesSupportedLanguagesUnsupportedLanguagesWarningWindowDoNotShowWarningAgain {
            get {
                return ResourceManager.GetString("ClientServicesSupportedLanguagesUnsupportedLanguagesWarningWindowDoNotShowWarningAgain" +
                        "", resourceCulture);
            }
        }
        
        public static string ClientServicesUnsupportedLanguages {
            get {
                return ResourceManager.GetString("ClientServicesUnsupportedLanguages", resourceCulture);
            }
        }
        
        public static string ClientServicesUnsupportedLanguagesTitle {
            get {
                return ResourceManager.GetString("ClientServicesUnsupportedLanguagesTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperCantFindSelectedDrive {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperCantFindSelectedDrive", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperCantGetPhysicalDisks {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperCantGetPhysicalDisks", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperChooseTargetPath {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperChooseTargetPath", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDiskInfo {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDiskInfo", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDownloadedSize {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDownloadedSize", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDumpAbortedTime {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDumpAbortedTime", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDumpCompleteTime {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDumpCompleteTime", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDumping {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDumping", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDumpingTomTom {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDumpingTomTom", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperDumpTargetPath {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperDumpTargetPath", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperErrorWhileDumping {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperErrorWhileDumping", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperErrorWhileDumpingFormatted {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperErrorWhileDumpingFormatted", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperInvalidTargetPath {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperInvalidTargetPath", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperInvalidTargetPathTitle {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperInvalidTargetPathTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperInvalidTargetPathUnFormatted {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperInvalidTargetPathUnFormatted", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperNoAvailableDrives {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperNoAvailableDrives", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperNoSpaceTitle {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperNoSpaceTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperNotEnoughSpace {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperNotEnoughSpace", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperOpenDump {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperOpenDump", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperOpenDumpTitle {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperOpenDumpTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperReconnect {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperReconnect", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperRefresh {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperRefresh", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperSelectDiskFirst {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperSelectDiskFirst", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperSelectDrive {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperSelectDrive", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperTitle {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperTitle", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperTotalTime {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperTotalTime", resourceCulture);
            }
        }
        
        public static string ClientServicesUSBDumperUSBDumperSelectionDialogTitle {
            get {
                return ResourceManager.GetString("ClientServicesUSBDumperUSBDumperSelectionDialogTitle", resourceCulture);
            }
        }
        
        public static string ClientWelcomeScreenRecentFiles {
            get {
                return ResourceManager.GetString("ClientWelcomeScreenRecentFiles", resourceCulture);
            }
        }
        
        public static string ClientWelcomeScreenWelcomeText {
            get {
                return ResourceManager.GetString("ClientWelcomeScreenWelcomeText", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandCloseProject {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandCloseProject", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandCloseProjectTitle {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandCloseProjectTitle", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandDeactivate {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandDeactivate", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandDeactivateTitle {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandDeactivateTitle", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandDumpFSToDisk {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandDumpFSToDisk", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorBBBackupKeyRetriever {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorBBBackupKeyRetriever", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorHelp {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorHelp", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorHelp2 {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorHelp2", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorHelpTitle {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorHelpTitle", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorHelpTitle2 {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorHelpTitle2", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandErrorUFEDDownloader {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandErrorUFEDDownloader", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandFileDoesNoExist {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandFileDoesNoExist", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceCommandRecentFiles {
            get {
                return ResourceManager.GetString("ClientWorkspaceCommandRecentFiles", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceDefaultMenuStripAbout {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripAbout", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceDefaultMenuStripAddRemovePlugins {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripAddRemovePlugins", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceDefaultMenuStripAppleDeviceDumpUtility {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripAppleDeviceDumpUtility", resourceCulture);
            }
        }
        
        public static string ClientWorkspaceDefaultMenuStripClearRecentFiles {
            get {
                return ResourceManager.GetString("ClientWorkspaceDefaultMenuStripClearRecentFiles", resourceCulture);
            }
        }
    }
}
