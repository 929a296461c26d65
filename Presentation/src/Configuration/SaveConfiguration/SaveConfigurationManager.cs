/*
 * Captures the current application settings from ConfigurationHelper into a serializable
 * SavedConfiguration graph and writes it to a file, and reads such a file back into
 * ConfigurationHelper. Saving runs CreateSavedConfiguration, which copies each live setting into a
 * plain savings object, and then SaveConfiguration, which writes a version number followed by the
 * graph with BinaryFormatter. Loading reads the version first, stops on a mismatch, and
 * deserializes the graph through SavedConfigurationBinder. RestoreConfiguration then copies each
 * section back. Read and write failures are traced and logged rather than thrown, so callers get
 * no signal that a save or load did nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Common.Resources;

using Helpers.Types;

using Presentation.ConfigurationSettings.ViewModels;

using Services;
using Services.Configuration;
using Services.Logger;
using Services.Trace;

using TableExport;

namespace Presentation.Configuration.SaveConfiguration
{
    /// <summary>
    /// Every member is static and the class holds no instance state. All reads and writes go to the
    /// shared static configuration objects exposed by ConfigurationHelper.
    /// </summary>
    public class SaveConfigurationManager
    {
        /// <summary>
        /// Written as the first object in every file and compared on load. Changing this value
        /// makes GetSavedConfigurationFromFile return null for every file written with the old
        /// value.
        /// </summary>
        private const int VERSION = 1;

        /// <summary>
        /// The separator is stored as this resource text rather than as the enum. On restore, only
        /// an exact match with the comma text gives Comma. Any other string, including comma text
        /// that differs between saving and loading, restores as Tab.
        /// </summary>
        private static readonly string CSV_SEPARATOR_COMMA = ResourceService.GetString("ClientConfigurationTableExportConfigurationPageCommaSeparator");
        private static readonly string CSV_SEPARATOR_TAB = ResourceService.GetString("ClientConfigurationTableExportConfigurationPageTabSeparator");

        private const string EXTENSION = "cnf";

        /// <summary>
        /// Only an exact "UTF-8" restores as Utf8. Every other stored string, including an empty
        /// one, restores as Utf16.
        /// </summary>
        private const string CSV_ENCODING_UTF8 = "UTF-8";
        private const string CSV_ENCODING_UTF16 = "UTF-16";

        /// <summary>
        /// The signature matches DeserializeConfiguration: a stream already positioned after the
        /// version, plus the formatter that reads it.
        /// </summary>
        public delegate SavedConfiguration AsyncCaller(Stream stream, IFormatter formatter);

        #region SaveConfigurationManagerMethods
        /// <summary>
        /// Exceptions thrown while building the snapshot are not caught here and reach the caller.
        /// Exceptions thrown while writing the file are logged and swallowed by SaveConfiguration.
        /// </summary>
        public static void SaveCurrentSettings(string filename)
        {
            SavedConfiguration saveConfiguration = CreateSavedConfiguration();
            SaveConfiguration(filename, saveConfiguration);
        }

        /// <summary>
        /// The file layout is two objects in a row: the int VERSION, then the SavedConfiguration
        /// graph. GetSavedConfigurationFromFile must read them in the same order.
        /// </summary>
        private static void SaveConfiguration(string filename, SavedConfiguration configuration)
        {
            Stream stream = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // FileMode.Create truncates an existing file before writing. If serializing the
                // graph then fails, the file is left holding only the version, and a later load of
                // it returns null.
                stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                // The version goes first so a loader can reject the file before it tries to read
                // the much larger graph.
                formatter.Serialize(stream, VERSION);
                formatter.Serialize(stream, configuration);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            finally
            {
                // The stream stays null when the FileStream constructor itself threw, for example
                // on a missing directory. In that case there is nothing to flush or close.
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Copies live settings into savings objects field by field, so the file holds only the
        /// savings types that SavedConfigurationBinder admits, never the live configuration
        /// objects. Enum settings are turned into strings or ints here and parsed back in
        /// RestoreConfiguration.
        /// </summary>
        private static SavedConfiguration CreateSavedConfiguration()
        {
            // CsvEncoding example: ExportEncoding Utf8 is stored as "UTF-8", and any other value
            // as "UTF-16". The separator is stored the same way: Comma gives the comma resource
            // text, and anything else gives the tab text.
            var generalConfigurationSavings = new GeneralConfigurationSavings
                                                  {
                                                      LanguageCode = ConfigurationHelper.UILocalizationConfiguration.LanguageCode,
                                                      SaveDeletedFiles = ConfigurationHelper.FileSystemDumpConfiguration.SaveDeletedFiles,
                                                      MarkDeletedFiles = ConfigurationHelper.FileSystemDumpConfiguration.MarkDeletedFiles,
                                                      CsvEncoding = ConfigurationHelper.CSVExportConfiguration.ExportEncoding == CSVEncoding.Utf8 ? CSV_ENCODING_UTF8 : CSV_ENCODING_UTF16,
                                                      CsvSeparator = ConfigurationHelper.CSVExportConfiguration.Separator == CSVSeparator.Comma ? CSV_SEPARATOR_COMMA : CSV_SEPARATOR_TAB,
                                                      AutomaticallyVerifyImagesHashes = ConfigurationHelper.UfdConfiguration.AutomaticallyVerifyImagesHashes,
                                                      SuggestLoadingSessionFile = ConfigurationHelper.SessionSettingsConfiguration.SuggestLoadingSessionFile,
                                                      DisableHighlights = ConfigurationHelper.MemoryRangeConfiguration.DisableHighlights,
                                                      CheckAllEntities = ConfigurationHelper.ViewsConfiguration.CheckAllEntities,
                                                      AnalyticsPhoneDigits = ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits,
                                                      CanUseMaps = ConfigurationHelper.ViewsConfiguration.CanUseMaps
                                                  };

            // Both lists start empty rather than null, so a configuration with no data files or
            // signatures still saves lists the restore loops can iterate.
            var dataFilesConfigurationSavings = new DataFilesConfigurationSavings
                                                    {
                                                        DataFilesConfigurationSavingsEntries = new List<DataFilesConfigurationSavingsEntry>(),
                                                        SignatureConfigletSavingsEntries = new List<SignatureConfigletSavingsEntry>()
                                                    };
            // Data file entries keep their EntryId so that signatures, saved separately below, can
            // refer back to them by DataFileId.
            foreach (var configuration in ConfigurationHelper.DataFilesConfiguration.DataFiles)
            {
                var filesConfigurationSavingsEntry = new DataFilesConfigurationSavingsEntry
                                                         {
                                                             Description = configuration.Description,
                                                             Active = configuration.Active,
                                                             EntryId = configuration.EntryId,
                                                             TagAs = configuration.TagAs,
                                                             Extensions = configuration.Extensions
                                                         };
                dataFilesConfigurationSavings.DataFilesConfigurationSavingsEntries.Add(filesConfigurationSavingsEntry);
            }
            // Signatures are a flat list next to the data files rather than nested inside them.
            // The link between the two is kept only through DataFileId.
            foreach (var entry in ConfigurationHelper.DataFilesConfiguration.Signatures)
            {
                var signatureConfigletSavingsEntry = new SignatureConfigletSavingsEntry
                                                         {
                                                             DataFileId = entry.DataFileId,
                                                             Active = entry.Active,
                                                             Footer = entry.Footer,
                                                             Header = entry.Header,
                                                             MaxFooterOffset = entry.MaxFooterOffset,
                                                             MaxHeaderOffset = entry.MaxHeaderOffset,
                                                             Name = entry.Name
                                                         };
                dataFilesConfigurationSavings.SignatureConfigletSavingsEntries.Add(signatureConfigletSavingsEntry);
            }

            // InfoBase is stored as an int and cast back to HexInfoBase on restore. Colors and the
            // Font are stored as System.Drawing values, which is why the binder admits Color,
            // Font, FontStyle and GraphicsUnit.
            var hexViewConfigurationSavings = new HexViewConfigurationSavings
                                                  {
                                                      DrawLineNumbers = ConfigurationHelper.HexDataViewConfiguration.DrawLineNumbers,
                                                      DrawSeperationLines = ConfigurationHelper.HexDataViewConfiguration.DrawSeperationLines,
                                                      DisplaySpecialBytesAsSpace = ConfigurationHelper.HexDataViewConfiguration.DisplaySpecialBytesAsSpace,
                                                      InfoBase = (int)ConfigurationHelper.HexDataDisplayerConfiguration.InfoBase,
                                                      BackColor = ConfigurationHelper.HexDataViewConfiguration.BackColor,
                                                      LineNumberColor = ConfigurationHelper.HexDataViewConfiguration.LineNumberColor,
                                                      HexDataColor = ConfigurationHelper.HexDataViewConfiguration.HexDataColor,
                                                      StringDataColor = ConfigurationHelper.HexDataViewConfiguration.StringDataColor,
                                                      SeperatingLinesColor = ConfigurationHelper.HexDataViewConfiguration.SeperatingLinesColor,
                                                      SelectionBgColor = ConfigurationHelper.HexDataViewConfiguration.SelectionBgColor,
                                                      SelectionTextColor = ConfigurationHelper.HexDataViewConfiguration.SelectionTextColor,
                                                      BookmarksMarkerBgColor = ConfigurationHelper.HexDataViewConfiguration.BookmarksMarkerBgColor,
                                                      BookmarksMarkerTextColor = ConfigurationHelper.HexDataViewConfiguration.BookmarksMarkerTextColor,
                                                      HighlightsMarkerBgColor = ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerBgColor,
                                                      HighlightsMarkerTextColor = ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerTextColor,
                                                      FileChunkMarkerBgColor = ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerBgColor,
                                                      FileChunkMarkerTextColor = ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerTextColor,
                                                      FileChunkMarkerActiveBgColor = ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveBgColor,
                                                      FileChunkMarkerActiveTextColor = ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveTextColor,
                                                      Font = ConfigurationHelper.HexDataViewConfiguration.Font
                                                  };
            
            // Only the colour models named in HexViewModelsKeys are saved. Any other entry in
            // KnownModels is left out of the file.
            var hexViewModelsConfigurationSavings = new HexViewModelsConfigurationSavings
                                                        {
                                                            HexColorConfigletSavings = new List<HexColorConfigletSavings>()
                                                        };
            // Each key indexes KnownModels three times. The key itself is stored as KeyString so
            // restore can find the same model again.
            foreach (var item in HexViewModelsKeys)
            {
                var hexColorConfigletSavings = new HexColorConfigletSavings
                                                   {
                                                       BackColor = ConfigurationHelper.HexDataViewConfiguration.KnownModels[item].BackColor,
                                                       ForeColor = ConfigurationHelper.HexDataViewConfiguration.KnownModels[item].ForeColor,
                                                       Name = ConfigurationHelper.HexDataViewConfiguration.KnownModels[item].Name,
                                                       KeyString = item
                                                   };
                hexViewModelsConfigurationSavings.HexColorConfigletSavings.Add(hexColorConfigletSavings);
            }

            var additionalFieldsConfigurationSavings = new AdditionalFieldsConfigurationSavings
                                                           {
                                                               AdditonalFieldConfigletSavings = new List<AdditonalFieldConfigletSavings>()
                                                           };
            // FieldType is stored by its enum name. GetAdditionalFieldConfig parses it back,
            // ignoring case, and falls back to Any.
            foreach (var additionalField in ConfigurationHelper.ReportConfiguration.AddtionalFields)
            {
                var additonalFieldConfigletSavings = new AdditonalFieldConfigletSavings
                                                         {
                                                             IsList = additionalField.IsList,
                                                             Name = additionalField.Name,
                                                             DefaultValue = additionalField.DefaultValue,
                                                             Options = additionalField.Options,
                                                             Required = additionalField.Required,
                                                             FieldType = additionalField.FieldType.ToString(),
                                                             IsSystem = additionalField.IsSystem
                                                         };
                additionalFieldsConfigurationSavings.AdditonalFieldConfigletSavings.Add(additonalFieldConfigletSavings);
            }

            var reportDefaultsConfigurationSavings = new ReportDefaultsConfigurationSavings
                                                          {
                                                              ReportDefaultConfigletSavings = new List<ReportDefaultConfigletSavings>()
                                                          };
            // Grouping by ReportType and then flattening writes the items grouped by type, in the
            // order each type first appears. For example, source types A, B, A are saved as A, A,
            // B.
            foreach (var reportType in ConfigurationHelper.ReportConfiguration.ReportDefaults.GroupBy(i => i.ReportType))
                foreach (var item in reportType)
                {
                    var v = new ReportDefaultConfigletSavings
                                {
                                    Name = item.Name,
                                    ReportType = item.ReportType,
                                    StringValue = item.ReportType,
                                    ValueType = item.ValueType,
                                    Key = item.DbKey
                                };

                    // Every value is flattened to a string, or left null. ImageData and
                    // DefaultReportPathData keep only their Path, while HtmlData and every other
                    // type use ToString. The restore switch rebuilds these by the type name in
                    // ValueType.
                    if (item.Value == null)
                        v.Value = null;
                    else if (item.Value is HtmlData)
                        v.Value = item.Value.ToString();
                    else if (item.Value is ImageData)
                        v.Value = ((ImageData) item.Value).Path;
                    else if (item.Value is DefaultReportPathData)
                        v.Value = ((DefaultReportPathData) item.Value).Path;
                    else
                        v.Value = item.Value.ToString();

                    reportDefaultsConfigurationSavings.ReportDefaultConfigletSavings.Add(v);
                }

            var postChainPluginsConfigurationSavings = new PostChainPluginsConfigurationSavings
                                                           {
                                                               PostChainPluginConfigletsSavings = new List<IPostChainPluginConfigletSavings>()
                                                           };

            // The foreach casts each plugin to PostChainPluginConfigletV2, so a plugin of another
            // type throws InvalidCastException here. That exception is not caught and leaves
            // SaveCurrentSettings.
            foreach (PostChainPluginConfigletV2 postChainPluginConfiglet in ConfigurationHelper.PostChainPluginsConfiguration.Plugins)
            {
                // Only PlugName and IsEnabled are saved for each plugin.
                var postChainPluginConfigletSavings = new PostChainPluginConfigletSavingsV2();
                postChainPluginConfigletSavings.PlugName = postChainPluginConfiglet.PlugName;
                postChainPluginConfigletSavings.IsEnabled = postChainPluginConfiglet.IsEnabled;

                postChainPluginsConfigurationSavings.PostChainPluginConfigletsSavings.Add(postChainPluginConfigletSavings);
            }

            // The constructor takes the seven sections in this order. RestoreConfiguration reads
            // them back through the matching properties.
            return new SavedConfiguration(
                generalConfigurationSavings,
                dataFilesConfigurationSavings,
                hexViewConfigurationSavings,
                hexViewModelsConfigurationSavings,
                additionalFieldsConfigurationSavings,
                reportDefaultsConfigurationSavings,
                postChainPluginsConfigurationSavings
                );
        }

        /// <summary>
        /// Returns without changing any setting when the file cannot be opened, holds another
        /// version, or fails to deserialize.
        /// </summary>
        public static void LoadConfigurationSettings(string fileName)
        {
            SavedConfiguration configuration = GetSavedConfigurationFromFile(fileName);
            if (configuration == null)
                return;

            RestoreConfiguration(configuration);
        }

        /// <summary>
        /// Returns null on every failure: a missing or locked file, a first object that is not an
        /// int, a version mismatch, or a type the binder rejects. The stream is closed on each exit
        /// path except the version-mismatch return.
        /// </summary>
        private static SavedConfiguration GetSavedConfigurationFromFile(string fileName)
        {
            Stream stream = null;
            try
            {
                // The binder is set before any read, so it also governs the type of the version
                // object.
                IFormatter formatter = new BinaryFormatter { Binder = new SavedConfigurationBinder() };
                // FileMode.Open throws when the file is missing, and the catch below turns that
                // into a null result.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                // A first object that is not an int makes this cast throw InvalidCastException.
                // That exception is caught below and gives null.
                var version = (int) formatter.Deserialize(stream);
                if (version != VERSION)
                {
                    TraceService.Trace(TraceLevel.Error, "invalid serialization version.. aborting session load");
                    return null;
                }

                // DeserializeConfiguration catches its own errors and returns null, so a damaged
                // graph reaches the return below as null rather than going through the outer
                // catch.
                SavedConfiguration configuration = DeserializeConfiguration(stream, formatter);
                stream.Close();
                return configuration;
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
                if (stream != null)
                    stream.Close();
                return null;
            }
        }

        /// <summary>
        /// Precondition: the stream must already be positioned just after the version int, as
        /// GetSavedConfigurationFromFile leaves it.
        /// </summary>
        private static SavedConfiguration DeserializeConfiguration(Stream stream, IFormatter formatter)
        {
            try
            {
                // A top-level object of any other admitted type fails this cast, and the catch
                // below returns null.
                var configuration = (SavedConfiguration) formatter.Deserialize(stream);
                return configuration;
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
                return null;
            }
        }
        
        /// <summary>
        /// The settings are restored in four regions, each in its own try. A failure in one region
        /// is logged, and the following regions still run. Assignments made before the failing line
        /// in that region stay applied, so the result can mix old and restored values.
        /// </summary>
        private static void RestoreConfiguration(SavedConfiguration configuration)
        {
            if (configuration == null)
                return;

            #region GeneralConfiguration
            try
            {
                // An empty LanguageCode keeps the current UI language instead of clearing it.
                if (configuration.GeneralConfigurationSavings.LanguageCode.Length > 0)
                    ConfigurationHelper.UILocalizationConfiguration.LanguageCode =
                        configuration.GeneralConfigurationSavings.LanguageCode;

                if (configuration.GeneralConfigurationSavings != null)
                {
                    ConfigurationHelper.FileSystemDumpConfiguration.SaveDeletedFiles = configuration.GeneralConfigurationSavings.SaveDeletedFiles;
                    ConfigurationHelper.FileSystemDumpConfiguration.MarkDeletedFiles = configuration.GeneralConfigurationSavings.MarkDeletedFiles;
                    // Example: a stored CsvEncoding of "UTF-8" gives Utf8. Both "UTF-16" and an
                    // unrecognised value such as "utf-8" give Utf16, because the comparison is
                    // exact.
                    ConfigurationHelper.CSVExportConfiguration.ExportEncoding = configuration.GeneralConfigurationSavings.CsvEncoding == CSV_ENCODING_UTF8 ? CSVEncoding.Utf8 : CSVEncoding.Utf16;
                    ConfigurationHelper.CSVExportConfiguration.Separator = configuration.GeneralConfigurationSavings.CsvSeparator == CSV_SEPARATOR_COMMA ? CSVSeparator.Comma : CSVSeparator.Tab;
                    ConfigurationHelper.UfdConfiguration.AutomaticallyVerifyImagesHashes = configuration.GeneralConfigurationSavings.AutomaticallyVerifyImagesHashes;
                    ConfigurationHelper.SessionSettingsConfiguration.SuggestLoadingSessionFile = configuration.GeneralConfigurationSavings.SuggestLoadingSessionFile;
                    ConfigurationHelper.MemoryRangeConfiguration.DisableHighlights = configuration.GeneralConfigurationSavings.DisableHighlights;
                    ConfigurationHelper.ViewsConfiguration.CheckAllEntities = configuration.GeneralConfigurationSavings.CheckAllEntities;
                    ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits = configuration.GeneralConfigurationSavings.AnalyticsPhoneDigits;
                }

                #region PostChainPluginConfiguration
                // Plugin restore sits inside the general-settings try. An exception in any general
                // assignment above therefore skips the plugin restore as well.
                if (configuration.PostChainPluginsConfigurationSavings != null)
                {
                    // The plugin list is cleared before it is refilled, so the result is exactly
                    // the saved list rather than a merge. If refilling fails part way, the list
                    // stays partly filled.
                    ConfigurationHelper.PostChainPluginsConfiguration.Plugins.Clear();

                    foreach (IPostChainPluginConfigletSavings postChainPluginConfigletSavings in
                        configuration.PostChainPluginsConfigurationSavings.PostChainPluginConfigletsSavings)
                    {
                        // The as cast yields null for a savings object that is not V2.
                        // GetPostChainPluginConfig then throws when it reads from null, which ends
                        // this region with the list partly rebuilt.
                        ConfigurationHelper.PostChainPluginsConfiguration.Plugins.Add(GetPostChainPluginConfig(postChainPluginConfigletSavings as PostChainPluginConfigletSavingsV2));
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            #endregion

            #region DataFilesConfiguration
            try
            {
                if (configuration.DataFilesConfigurationSavings != null)
                {
                    // Both lists are cleared before either is refilled, so a failure while adding
                    // data files also leaves the signatures empty.
                    ConfigurationHelper.DataFilesConfiguration.DataFiles.Clear();
                    ConfigurationHelper.DataFilesConfiguration.Signatures.Clear();

                    foreach (var configuration1 in configuration.DataFilesConfigurationSavings.DataFilesConfigurationSavingsEntries)
                    {
                        // Each saved entry becomes a new live entry with the same EntryId, which
                        // keeps the DataFileId links from the signatures valid.
                        var dataFilesConfigurationEntry = new DataFilesConfig.DataFiles.DataFilesConfigurationEntry
                                                              {
                                                                  Description = configuration1.Description,
                                                                  Active = configuration1.Active,
                                                                  EntryId = configuration1.EntryId,
                                                                  TagAs = configuration1.TagAs,
                                                                  Extensions = configuration1.Extensions
                                                              };
                        ConfigurationHelper.DataFilesConfiguration.DataFiles.Add(dataFilesConfigurationEntry);
                    }
                    foreach (var entry in configuration.DataFilesConfigurationSavings.SignatureConfigletSavingsEntries)
                    {
                        var signatureConfiglet = new DataFilesConfig.DataFiles.SignatureConfiglet
                                                     {
                                                         Active = entry.Active,
                                                         Footer = entry.Footer,
                                                         Header = entry.Header,
                                                         MaxFooterOffset = entry.MaxFooterOffset,
                                                         MaxHeaderOffset = entry.MaxHeaderOffset,
                                                         Name = entry.Name,
                                                         DataFileId = entry.DataFileId
                                                     };

                        ConfigurationHelper.DataFilesConfiguration.Signatures.Add(signatureConfiglet);
                    }
                }
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            #endregion

            #region HexViewConfiguration
            try
            {
                if (configuration.HexViewConfigurationSavings != null)
                {
                    #region HexDataViewConfiguration
                    // These assignments mirror the fields set in CreateSavedConfiguration, one for
                    // one.
                    ConfigurationHelper.HexDataViewConfiguration.DrawLineNumbers = configuration.HexViewConfigurationSavings.DrawLineNumbers;
                    ConfigurationHelper.HexDataViewConfiguration.DrawSeperationLines = configuration.HexViewConfigurationSavings.DrawSeperationLines;
                    ConfigurationHelper.HexDataViewConfiguration.DisplaySpecialBytesAsSpace = configuration.HexViewConfigurationSavings.DisplaySpecialBytesAsSpace;
                    ConfigurationHelper.HexDataViewConfiguration.BackColor = configuration.HexViewConfigurationSavings.BackColor;
                    ConfigurationHelper.HexDataViewConfiguration.LineNumberColor = configuration.HexViewConfigurationSavings.LineNumberColor;
                    ConfigurationHelper.HexDataViewConfiguration.HexDataColor = configuration.HexViewConfigurationSavings.HexDataColor;
                    ConfigurationHelper.HexDataViewConfiguration.StringDataColor = configuration.HexViewConfigurationSavings.StringDataColor;
                    ConfigurationHelper.HexDataViewConfiguration.SeperatingLinesColor = configuration.HexViewConfigurationSavings.SeperatingLinesColor;
                    ConfigurationHelper.HexDataViewConfiguration.SelectionBgColor = configuration.HexViewConfigurationSavings.SelectionBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.SelectionTextColor = configuration.HexViewConfigurationSavings.SelectionTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.BookmarksMarkerBgColor = configuration.HexViewConfigurationSavings.BookmarksMarkerBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.BookmarksMarkerTextColor = configuration.HexViewConfigurationSavings.BookmarksMarkerTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerBgColor =
                        configuration.HexViewConfigurationSavings.HighlightsMarkerBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerTextColor =
                        configuration.HexViewConfigurationSavings.HighlightsMarkerTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerBgColor = configuration.HexViewConfigurationSavings.FileChunkMarkerBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerTextColor = configuration.HexViewConfigurationSavings.FileChunkMarkerTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveBgColor = configuration.HexViewConfigurationSavings.FileChunkMarkerActiveBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveTextColor = configuration.HexViewConfigurationSavings.FileChunkMarkerActiveTextColor;

                    ConfigurationHelper.HexDataViewConfiguration.Font = configuration.HexViewConfigurationSavings.Font;
                    #endregion

                    #region HexDataDisplayerConfiguration
                    // The int is cast straight back to HexInfoBase without a range check, so any
                    // stored int becomes an enum value.
                    ConfigurationHelper.HexDataDisplayerConfiguration.InfoBase = (Components.HexView.HexInfoBase) configuration.HexViewConfigurationSavings.InfoBase;
                    #endregion

                    #region HexDataViewConfiguration's KnownModels
                    // Grouping by KeyString keeps only the first saved entry for each key. Only
                    // BackColor and ForeColor are restored; Name is not.
                    foreach (var item in configuration.HexViewModelsConfigurationSavings.HexColorConfigletSavings.GroupBy(h => h.KeyString))
                    {
                        // Keys for which KnownModels yields null are skipped rather than added.
                        if (ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key] != null)
                        {
                            ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key].BackColor = item.FirstOrDefault().BackColor;
                            ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key].ForeColor = item.FirstOrDefault().ForeColor;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            #endregion

            #region ReportConfiguration
            try
            {
                #region AdditionalFields

                // The current fields are cleared first, and the saved list then replaces them
                // entirely. Each saved entry is converted through GetAdditionalFieldConfig while
                // AddRange enumerates the query.
                ConfigurationHelper.ReportConfiguration.AddtionalFields.Clear();
                ConfigurationHelper.ReportConfiguration.AddtionalFields.AddRange(
                    from a in configuration.AdditionalFieldsConfigurationSavings.AdditonalFieldConfigletSavings
                    select GetAdditionalFieldConfig(a));

                #endregion

                #region ReportDefaults

                // The defaults are cleared before rebuilding, so an item skipped below is removed
                // from the configuration rather than kept with its old value.
                ConfigurationHelper.ReportConfiguration.ReportDefaults.Clear();

                foreach (var reportType in configuration.ReportDefaultsConfigurationSavings.ReportDefaultConfigletSavings.GroupBy(r => r.ReportType))
                    foreach (ReportDefaultConfigletSavings item in reportType)
                    {
                        // ValueType must be a name Type.GetType can resolve, such as an
                        // assembly-qualified name. The report type comes from the group key, which
                        // equals item.ReportType.
                        var reportDefaultConfiglet = new ReportDefaultConfiglet(Type.GetType(item.ValueType), item.Name, reportType.Key)
                                                         {
                                                             DbKey = item.Key
                                                         };

                        Type t = Type.GetType(item.ValueType);
                        // An item whose ValueType does not resolve is never added, so it drops out
                        // of ReportDefaults.
                        if (t != null)
                        {
                            // Types with a TypeConverter that accepts strings are parsed by it
                            // with the invariant culture. For example, ValueType "System.Int32"
                            // with Value "42" gives the int 42. A type whose converter does not
                            // accept strings, such as the data classes below, falls through to the
                            // switch.
                            var converter = TypeDescriptor.GetConverter(t);
                            if (converter != null && converter.CanConvertFrom(typeof(string)))
                                reportDefaultConfiglet.Value = converter.ConvertFromInvariantString(item.Value);
                            else
                                switch (Type.GetType(item.ValueType).Name.ToLower())
                                {
                                    // The switch matches the lowercased short type name. A type
                                    // that matches no case leaves Value as the constructor set it,
                                    // but the item is still added below.
                                    case "string":
                                        reportDefaultConfiglet.Value = item.Value;
                                        break;
                                    case "htmldata":
                                        // An empty string means no value: null is stored instead
                                        // of an HtmlData with empty Html.
                                        reportDefaultConfiglet.Value = item.Value.Length == 0
                                                                           ? null
                                                                           : new HtmlData
                                                                                 {
                                                                                     Html = item.Value
                                                                                 };
                                        break;
                                    case "imagedata":
                                        // As with HtmlData, an empty path restores as null rather
                                        // than as an ImageData with an empty Path.
                                        reportDefaultConfiglet.Value = item.Value.Length == 0
                                                                           ? null
                                                                           : new ImageData
                                                                                 {
                                                                                     Path = item.Value
                                                                                 };
                                        break;
                                    case "defaultreportpathdata":
                                        reportDefaultConfiglet.Value = item.Value.Length == 0
                                                                           ? null
                                                                           : new DefaultReportPathData
                                                                                 {
                                                                                     Path = item.Value
                                                                                 };
                                        break;
                                    case "fontdata":
                                        if (item.Value.Length == 0)
                                        {
                                            reportDefaultConfiglet.Value = null;
                                        }
                                        else
                                        {
                                            // The value must split on '|' into exactly three
                                            // parts: name, regular path and bold path. Any other
                                            // count gives null.
                                            var split = item.Value.Split('|');
                                            if (split.Count() != 3)
                                            {
                                                reportDefaultConfiglet.Value = null;
                                            }
                                            else
                                            {
                                                // The literal "NULL" in a part becomes null. For
                                                // example, "Arial|NULL|bold.ttf" gives Name "Arial",
                                                // FontRegularPath null and FontBoldPath "bold.ttf".
                                                reportDefaultConfiglet.Value = new FontData
                                                                                   {
                                                                                       Name = split[0] == "NULL" ? null : split[0],
                                                                                       FontRegularPath =
                                                                                           split[1] == "NULL" ? null : split[1],
                                                                                       FontBoldPath = split[2] == "NULL" ? null : split[2]
                                                                                   };
                                            }
                                        }
                                        break;
                                }

                            // Added whenever the type resolved, whether or not a converter or a
                            // switch case set a value.
                            ConfigurationHelper.ReportConfiguration.ReportDefaults.Add(reportDefaultConfiglet);
                        }
                    }
                #endregion
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            #endregion
        }

        /// <summary>
        /// The enum name is parsed ignoring case. A name that matches no member, or a null name,
        /// gives AdditionalFieldType.Any, so an unknown field type never fails the restore.
        /// </summary>
        private static AdditionalFieldConfiglet GetAdditionalFieldConfig(AdditonalFieldConfigletSavings saving)
        {
            bool b = Enum.TryParse(saving.FieldType, true, out AdditionalFieldType fieldType);

            return new AdditionalFieldConfiglet
                       {
                           Name = saving.Name,
                           IsList = saving.IsList,
                           Required = saving.Required,
                           Options = saving.Options,
                           DefaultValue = saving.DefaultValue,
                           FieldType = b ? fieldType : AdditionalFieldType.Any,
                           IsSystem = saving.IsSystem
                       };
        }

        /// <summary>
        /// Copies the same two properties CreateSavedConfiguration saves. A null argument throws
        /// when it is read, and that exception reaches the catch in RestoreConfiguration.
        /// </summary>
        private static PostChainPluginConfigletV2 GetPostChainPluginConfig(PostChainPluginConfigletSavingsV2 saving)
        {
            var ret = new PostChainPluginConfigletV2();
            ret.PlugName = saving.PlugName;
            ret.IsEnabled = saving.IsEnabled;

            return ret;
        }

        #endregion

        /// <summary>
        /// The fixed set and order of colour model keys that are saved and restored. A model must
        /// be listed here to take part in either direction.
        /// </summary>
        private static readonly string[] HexViewModelsKeys =
            new string[]
                {
                    "PhoneDataTypePhoneNumber",
                    "PhoneDataTypeDuration",
                    "PhoneDataTypeAddress",
                    "PhoneDataTypeCompany",
                    "PhoneDataTypeEmailaddres",
                    "PhoneDataTypeName",
                    "PhoneDataTypeNote",
                    "PhoneDataTypeWebaddress",
                    "PhoneDataTypeText",
                    "PhoneDataTypeTimestamp",
                    "PhoneDataTypeOther"
                };

        /// <summary>
        /// Admits only the types that SaveConfiguration writes, so a file from elsewhere builds no other
        /// object: any other type fails the load as a file that cannot be read does.
        /// </summary>
        private sealed class SavedConfigurationBinder : SerializationBinder
        {
            /// <summary>
            /// Every type that appears anywhere in the saved graph must be listed here, or must be
            /// reachable through the array and List rules in IsSaved. Adding a field of a new type
            /// to any savings class without listing that type makes every load of such a file
            /// return null.
            /// </summary>
            private static readonly Type[] SavedTypes =
            {
                typeof(int), typeof(Guid), typeof(Color), typeof(Font), typeof(FontStyle), typeof(GraphicsUnit),
                typeof(SavedConfiguration), typeof(GeneralConfigurationSavings),
                typeof(DataFilesConfigurationSavings), typeof(DataFilesConfigurationSavingsEntry), typeof(SignatureConfigletSavingsEntry),
                typeof(HexViewConfigurationSavings), typeof(HexViewModelsConfigurationSavings), typeof(HexColorConfigletSavings),
                typeof(AdditionalFieldsConfigurationSavings), typeof(AdditonalFieldConfigletSavings),
                typeof(ReportDefaultsConfigurationSavings), typeof(ReportDefaultConfigletSavings),
                typeof(PostChainPluginsConfigurationSavings), typeof(IPostChainPluginConfigletSavings), typeof(PostChainPluginConfigletSavingsV2)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type name that cannot be resolved in the given assembly gives null and is
                // rejected the same way as a type that is not listed.
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsSaved(type))
                    throw new SerializationException("A saved configuration holds no " + typeName);
                return type;
            }

            /// <summary>
            /// Array types are judged by their element type. Generic types pass only as
            /// List&lt;T&gt; with an admitted T. For example, List&lt;HexColorConfigletSavings&gt;
            /// and int[] pass, while a Dictionary of admitted types fails because its definition is
            /// not List&lt;&gt;.
            /// </summary>
            private static bool IsSaved(Type type)
            {
                if (type.IsArray)
                    return IsSaved(type.GetElementType());
                if (type.IsGenericType)
                    return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaved(type.GetGenericArguments()[0]);
                return SavedTypes.Contains(type);
            }
        }
    }
}
