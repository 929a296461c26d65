namespace GlobalResources.Properties {

    /// <summary>
    ///   Strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced Options.
        /// </summary>
        public static string WPFComponentsImageTableImageTableViewAdvancedSearchFieldExtensions {
            get {
                // The key literal must match the resource name exactly, including case. Renaming
                // this property does not rename the key, so both have to change together. A key
                // that no culture supplies makes GetString return null rather than throw.
                return ResourceManager.GetString("WPFComponentsImageTableImageTableViewAdvancedSearchFieldExtensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced....
        /// </summary>
        public static string WPFComponentsImageTableImageTableViewAdvancedSearchToggleButton {
            get {
                // When resourceCulture is null, ResourceManager uses the thread's
                // CurrentUICulture. Any missing translation falls back to the neutral resources
                // before it yields null.
                return ResourceManager.GetString("WPFComponentsImageTableImageTableViewAdvancedSearchToggleButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear All Search Fields.
        /// </summary>
        public static string WPFComponentsImageTableImageTableViewClearAllSearchFields {
            get {
                // Each read repeats the ResourceManager lookup, so a culture change made at run
                // time shows on the next read. Text already bound or copied into a control keeps
                // its old value.
                return ResourceManager.GetString("WPFComponentsImageTableImageTableViewClearAllSearchFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Play.
        /// </summary>
        public static string WPFComponentsImageTableImageTableViewPlay {
            get {
                // The trailing dots in some texts, such as "Advanced...", are part of the resource
                // value. The summary's extra period only ends the sentence in the comment.
                return ResourceManager.GetString("WPFComponentsImageTableImageTableViewPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Play the Image Table As Video.
        /// </summary>
        public static string WPFComponentsImageTableImageTableViewPlayTooltip {
            get {
                // The comment text shows the default-language value only. Other cultures return
                // whatever their own resource files hold under this same key.
                return ResourceManager.GetString("WPFComponentsImageTableImageTableViewPlayTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conversation.
        /// </summary>
        public static string WPFComponentsMessageConversationViewConversationCaption {
            get {
                return ResourceManager.GetString("WPFComponentsMessageConversationViewConversationCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide....
        /// </summary>
        public static string WPFComponentsMessageConversationViewHide {
            get {
                return ResourceManager.GetString("WPFComponentsMessageConversationViewHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide truncated text.
        /// </summary>
        public static string WPFComponentsMessageConversationViewHideTruncatedText {
            get {
                return ResourceManager.GetString("WPFComponentsMessageConversationViewHideTruncatedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show All.
        /// </summary>
        public static string WPFComponentsMessageConversationViewShowAllRecipients {
            get {
                return ResourceManager.GetString("WPFComponentsMessageConversationViewShowAllRecipients", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show truncated text.
        /// </summary>
        public static string WPFComponentsMessageConversationViewShowTruncatedText {
            get {
                return ResourceManager.GetString("WPFComponentsMessageConversationViewShowTruncatedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Chain....
        /// </summary>
        public static string WPFComponentsOpenDeviceOpenAsDeviceWindowRunChain {
            get {
                // Property names drop the separators of the path they mirror, so a key is one
                // concatenated token. New entries must keep the literal in sync with that name.
                return ResourceManager.GetString("WPFComponentsOpenDeviceOpenAsDeviceWindowRunChain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do Not Split.
        /// </summary>
        public static string WPFComponentsReportDialogBoxDoNotSplit {
            get {
                // This value and the Split value are looked up under separate keys. Each can be
                // translated independently even though they read as a pair.
                return ResourceManager.GetString("WPFComponentsReportDialogBoxDoNotSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please note that the resulting folder contains the evidence in a readable format. 
        ///Anyone in possession of this folder can access the information - even on another computer.
        /// </summary>
        public static string WPFComponentsReportDialogBoxReportDialogWarningText {
            get {
                // The stored value contains a line break between its two sentences. A caller that
                // shows it in a single-line control will lose or mangle that break.
                return ResourceManager.GetString("WPFComponentsReportDialogBoxReportDialogWarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split.
        /// </summary>
        public static string WPFComponentsReportDialogBoxSplit {
            get {
                return ResourceManager.GetString("WPFComponentsReportDialogBoxSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generated Report Warning.
        /// </summary>
        public static string WPFComponentsReportDialogBoxWarning {
            get {
                return ResourceManager.GetString("WPFComponentsReportDialogBoxWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldOptionsEditorWindowCancel {
            get {
                // The same visible text, such as "Cancel", is kept under distinct keys per window.
                // Merging these into one key would force every window to share one translation.
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldOptionsEditorWindowCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Edit&gt;.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldOptionsEditorWindowEditText {
            get {
                // The angle brackets are literal characters of the text. They appear escaped only
                // because the summary is XML.
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldOptionsEditorWindowEditText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Enter Options, one per line):.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldOptionsEditorWindowEnterOptions {
            get {
                // The prompt says options are entered one per line. Splitting of the entered text
                // is done by the caller, not by this lookup.
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldOptionsEditorWindowEnterOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldOptionsEditorWindowSave {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldOptionsEditorWindowSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Additional Field Item.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldOptionsEditorWindowTitle {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldOptionsEditorWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add New.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorAddNew {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorAddNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Value.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorDefaultValue {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorDefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorEdit {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorList {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorName {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRemove {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove this Additional Fields item?.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarning {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Fields Item Removal.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarningTitle {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRemoveItemWarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required....
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRequired {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Defaults.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaults {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Defaults.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaultsTitle {
            get {
                // This title and the button text above share a default value but not a key.
                // Translators may word them differently.
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorRestoreDefaultsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to String.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorString {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type....
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorType {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsConfigEditorYes {
            get {
                // This "Yes" and the one under the configuration item key are separate entries
                // with the same default text.
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsConfigEditorYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required.
        /// </summary>
        public static string WPFComponentsReportsAdditionalFieldsEditorRequired {
            get {
                return ResourceManager.GetString("WPFComponentsReportsAdditionalFieldsEditorRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generating Report.
        /// </summary>
        public static string WPFComponentsReportsReportRunnerGeneratingReport {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportRunnerGeneratingReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Fields.
        /// </summary>
        public static string WPFComponentsReportsReportWindowAdditionalFields {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowAdditionalFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string WPFComponentsReportsReportWindowCancel {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dataset.
        /// </summary>
        public static string WPFComponentsReportsReportWindowDataset {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowDataset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entities and Bookmarks.
        /// </summary>
        public static string WPFComponentsReportsReportWindowEntityBookmarks {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowEntityBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Examiner Dataset.
        /// </summary>
        public static string WPFComponentsReportsReportWindowExaminerDataset {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowExaminerDataset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Name.
        /// </summary>
        public static string WPFComponentsReportsReportWindowFileName {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the Report Template to open.
        /// </summary>
        public static string WPFComponentsReportsReportWindowFileOpenTitle {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowFileOpenTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder Path.
        /// </summary>
        public static string WPFComponentsReportsReportWindowFolderPath {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a Folder.
        /// </summary>
        public static string WPFComponentsReportsReportWindowFolderSelection {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowFolderSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate.
        /// </summary>
        public static string WPFComponentsReportsReportWindowGenerate {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowGenerate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Generation.
        /// </summary>
        public static string WPFComponentsReportsReportWindowNotAllFieldsAreValid {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowNotAllFieldsAreValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please set all (*) required Additional Fields.  Additional fields are found on the &apos;Additional Field&apos; Tab.  
        ///Do you want to set the Additional Fields now?.
        /// </summary>
        public static string WPFComponentsReportsReportWindowNotAllFieldsAreValidTitle {
            get {
                // The stored text spans two lines and contains quote characters that are escaped
                // in the summary only.
                return ResourceManager.GetString("WPFComponentsReportsReportWindowNotAllFieldsAreValidTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Configuration.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportData {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Directory.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportDirectory {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report For Project: {0}.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportForProject {
            get {
                // The value is a composite format string with one placeholder, {0}. It has to go
                // through string.Format with at least one argument. A translation that adds {1},
                // or a call with no argument, throws FormatException.
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportForProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Parameters.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportParameters {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Settings.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportSettings {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Sub-Directory.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportSubDirectory {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportSubDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Type.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReportType {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReportType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string WPFComponentsReportsReportWindowReset {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you certain you wish to reset the report settings?.
        /// </summary>
        public static string WPFComponentsReportsReportWindowResetWarning {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowResetWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Configuration Reset Warning.
        /// </summary>
        public static string WPFComponentsReportsReportWindowResetWarningTitle {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowResetWarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string WPFComponentsReportsReportWindowSettings {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        public static string WPFComponentsReportsReportWindowTitle {
            get {
                return ResourceManager.GetString("WPFComponentsReportsReportWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align center.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorAlignCenter {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorAlignCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align justify.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorAlignJustify {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorAlignJustify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align left.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorAlignLeft {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorAlignLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align right.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorAlignRight {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorAlignRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bold.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorBold {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorBold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bullets.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorBullets {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorBullets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decrease indent.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorDecreaseIndent {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorDecreaseIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grow font.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorGrowFont {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorGrowFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase indent.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorIncreaseIndent {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorIncreaseIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Italic.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorItalic {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorItalic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numbering.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorNumbering {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorNumbering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shrink font.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorShrinkFont {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorShrinkFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Underline.
        /// </summary>
        public static string WPFComponentsRichTextEditorRichTextEditorUnderline {
            get {
                return ResourceManager.GetString("WPFComponentsRichTextEditorRichTextEditorUnderline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string WPFComponentsUtilsConfigurationConfigEditorItemYes {
            get {
                return ResourceManager.GetString("WPFComponentsUtilsConfigurationConfigEditorItemYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no items to filter.
        /// </summary>
        public static string WPFComponentsUtilsConfigurationConfigurationEditorNoItems {
            get {
                return ResourceManager.GetString("WPFComponentsUtilsConfigurationConfigurationEditorNoItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no items selected.  Please select at least one item by checking the box next to the room of interest.  
        ///
        ///To select all rooms, select the category (&quot;Bedroom&quot;, &quot;Kitchen&quot;, etc..) followed by &apos;Select All&apos;.
        ///
        ///To select no rooms, select the category (&quot;Bedroom&quot;, &quot;Kitchen&quot;, etc..) followed by &apos;Clear&apos;.
        ///
        ///&quot;Bedroom&quot;, &quot;Kitchen&quot;, etc preceded by an &apos;X&apos; means that all rooms within this category have been excluded from the report.
        ///
        ///&apos;Select All&apos; or &apos;Clear&apos; followed by the category will select/clear all rooms within that category.  The rooms examiner is using ha [rest of string was truncated]&quot;;.
        /// </summary>
        public static string WPFComponentsUtilsMVVMReportSetFilterViewModelWarningText {
            get {
                // The summary shows only the beginning of a longer value. The full text, with its
                // several paragraphs, is what GetString returns.
                return ResourceManager.GetString("WPFComponentsUtilsMVVMReportSetFilterViewModelWarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no items selected.  In Word, Please select at least one item checking the box next to the room of interest.  However, in the Word Report, all Rooms will be included regardless of whether they are checked.
        /// </summary>
        public static string WPFComponentsUtilsMVVMReportSetFilterViewModelWarningTextForWord {
            get {
                // This is a separate text from the one above, kept for the Word case. Callers pick
                // which key to read.
                return ResourceManager.GetString("WPFComponentsUtilsMVVMReportSetFilterViewModelWarningTextForWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chains.
        /// </summary>
        public static string WPFComponentsUtilsSearchBoxFilterChains {
            get {
                return ResourceManager.GetString("WPFComponentsUtilsSearchBoxFilterChains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        public static string WPFComponentsUtilsSearchBoxFilterDevices {
            get {
                return ResourceManager.GetString("WPFComponentsUtilsSearchBoxFilterDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugins.
        /// </summary>
        public static string WPFComponentsUtilsSearchBoxFilterPlugins {
            get {
                return ResourceManager.GetString("WPFComponentsUtilsSearchBoxFilterPlugins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This item no longer exists in that location.  If this file was deleted, you can not longer open this file from the &apos;Recent Files&apos; list..
        /// </summary>
        public static string WPFComponentsWelcomeScreenRecentFilesViewModelPathDoesNotExist {
            get {
                // The value is returned unchanged; it carries no placeholder for the missing path.
                return ResourceManager.GetString("WPFComponentsWelcomeScreenRecentFilesViewModelPathDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse....
        /// </summary>
        public static string WPFComponentsWelcomeScreenWelcomeScreenBrowse {
            get {
                return ResourceManager.GetString("WPFComponentsWelcomeScreenWelcomeScreenBrowse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Dump Folder.
        /// </summary>
        public static string WPFComponentsWelcomeScreenWelcomeScreenOpenDumpFolder {
            get {
                return ResourceManager.GetString("WPFComponentsWelcomeScreenWelcomeScreenOpenDumpFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jump to Data File.
        /// </summary>
        public static string WpfDataGridVMJumpToDataFile {
            get {
                return ResourceManager.GetString("WpfDataGridVMJumpToDataFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jump to Event.
        /// </summary>
        public static string WpfDataGridVMJumpToEvent {
            get {
                return ResourceManager.GetString("WpfDataGridVMJumpToEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jump to Location.
        /// </summary>
        public static string WpfDataGridVMJumpToLocation {
            get {
                return ResourceManager.GetString("WpfDataGridVMJumpToLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jump to Timeline.
        /// </summary>
        public static string WpfDataGridVMJumpToTimeline {
            get {
                return ResourceManager.GetString("WpfDataGridVMJumpToTimeline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To see all of the filtered results, please remove the filtering.  To do this, select the &apos;Filter The List&apos; Toggle Button.  Then select the filtered column header, and then select the &apos;X&apos; to remove the filtering..
        /// </summary>
        public static string WpfDataGridVMSuggestRemoveFiltering {
            get {
                return ResourceManager.GetString("WpfDataGridVMSuggestRemoveFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suggested Removal Of Filtering.
        /// </summary>
        public static string WpfDataGridVMSuggestRemoveFilteringTitle {
            get {
                return ResourceManager.GetString("WpfDataGridVMSuggestRemoveFilteringTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File View.
        /// </summary>
        public static string WpfTreeViewFolderView {
            get {
                return ResourceManager.GetString("WpfTreeViewFolderView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Time Line&gt;.
        /// </summary>
        public static string WpfTreeViewTimeLine {
            get {
                return ResourceManager.GetString("WpfTreeViewTimeLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finished.
        /// </summary>
        public static string XamDocManagerDefaultLayout {
            get {
                // The value returned is whatever is stored under this key, regardless of how the
                // property name reads.
                return ResourceManager.GetString("XamDocManagerDefaultLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting after a few seconds, you can active the report window by selecting &apos;Reports&apos; from the main application toolbar..
        /// </summary>
        public static string YouCanACtivateLayter_D {
            get {
                // The property name is kept as spelled, because it is also the lookup key.
                // Correcting the spelling in only one place makes the lookup return null.
                return ResourceManager.GetString("YouCanACtivateLayter_D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zipping Log Files.
        /// </summary>
        public static string ZipLogFiles {
            get {
                // This text matches the one under ZipLogFilesWIthSystemInfo but is stored
                // separately, so the two can diverge per culture.
                return ResourceManager.GetString("ZipLogFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logs Saving.
        /// </summary>
        public static string ZipLogFilesSavingLogsWindowTitle {
            get {
                return ResourceManager.GetString("ZipLogFilesSavingLogsWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zipping Log Files.
        /// </summary>
        public static string ZipLogFilesWIthSystemInfo {
            get {
                // The mixed casing in the name is part of the key and must be kept as written.
                return ResourceManager.GetString("ZipLogFilesWIthSystemInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait while the log files are being compressed.  This process may take a few minutes.
        /// </summary>
        public static string ZipLogFilesWIthSystemInfoUserPrompt {
            get {
                // The stored text is a plain message without placeholders, so it can be shown as
                // is.
                return ResourceManager.GetString("ZipLogFilesWIthSystemInfoUserPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compressing Logs.
        /// </summary>
        public static string ZipLogFilesWIthSystemInfoUserPromptTitle {
            get {
                return ResourceManager.GetString("ZipLogFilesWIthSystemInfoUserPromptTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A report can not be generated when adding one or more of the folders may result in the database exceeding 2 gigabytes. No report generated..
        /// </summary>
        public static string ZipReaderNotEnoughSpace {
            get {
                // The 2 gigabyte figure is only wording inside the text. No limit is checked here,
                // and any change to the real limit must be mirrored in every culture's copy.
                return ResourceManager.GetString("ZipReaderNotEnoughSpace", resourceCulture);
            }
        }
    }
}
