/*
 * Saves the application's current settings to a file and loads them back. Saving copies each
 * settings group from ConfigurationHelper into plain saving objects, bundles them in one
 * SavedConfiguration, and writes a version number followed by that object with BinaryFormatter.
 * Loading reads the version back, gives up on any other value, and deserializes through
 * SavedConfigurationBinder so only listed types are built. It then copies each group onto
 * ConfigurationHelper in separately guarded sections and persists the result with
 * SaveAllConfigurations. Errors are traced and logged rather than thrown, so a file that cannot be
 * read leaves the settings unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using WPFComponents.ConfigurationSettings.ViewModels;
using TableExport;
using Common.Resources;
using Helpers.Types;
using DataFilesConfig.DataFiles;
using Services.Configuration;
using Services.Logger;
using Services.Trace;
using Components.HexView;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Stateless static entry points: SaveCurrentSettings and LoadConfigurationSettings are the
    /// public pair, and every helper reads or writes the shared ConfigurationHelper sections
    /// directly.
    /// </summary>
    public class SaveConfigurationManager
    {

        /// <summary>
        /// Format number written ahead of the configuration object; a load only proceeds when the
        /// stored number equals this value, so changing it makes every earlier file unreadable.
        /// </summary>
        private const int VERSION = 1;
        private const string EXTENSION = "cnf";

        /// <summary>
        /// Separator is stored as this localized resource text, not as the enum; on load the stored
        /// text is compared with the text the resource yields at that moment.
        /// </summary>
        private static readonly string CSV_SEPARATOR_COMMA = ResourceService.GetString("ClientConfigurationTableExportConfigurationPageCommaSeparator");
        private static readonly string CSV_SEPARATOR_TAB = ResourceService.GetString("ClientConfigurationTableExportConfigurationPageTabSeparator");
        /// <summary>
        /// Encoding is stored as one of these two literals; on load anything other than the UTF-8
        /// literal becomes UTF-16.
        /// </summary>
        private const string CSV_ENCODING_UTF8 = "UTF-8";
        private const string CSV_ENCODING_UTF16 = "UTF-16";

		/// <summary>
		/// Keys of the hex-view color models whose colors are saved; each one is looked up in
		/// KnownModels, and the save order follows this array.
		/// </summary>
		private static readonly string[] HexViewModelsKeys = new string[] 
		{
			"PhoneDataTypePhoneNumber", "PhoneDataTypeDuration", "PhoneDataTypeAddress", "PhoneDataTypeCompany", "PhoneDataTypeEmailaddres", "PhoneDataTypeName", "PhoneDataTypeNote", "PhoneDataTypeWebaddress", "PhoneDataTypeText", "PhoneDataTypeTimestamp", "PhoneDataTypeOther"
		};

        /// <summary>
        /// Builds the snapshot first and then writes it, so the file reflects settings as they were
        /// at the moment of the call.
        /// </summary>
        public static void SaveCurrentSettings(string filename)
        {
            var configuration = CreateSavedConfiguration();
            SaveConfiguration(filename, configuration);
        }

        /// <summary>
        /// Writes two objects in sequence, the version int and then the configuration, which
        /// GetSavedConfigurationFromFile must read back in the same order.
        /// </summary>
        private static void SaveConfiguration(string filename, SavedConfiguration configuration)
        {
            Stream stream = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // FileMode.Create truncates an existing file, so a failure partway through can
                // leave a shortened or empty file behind.
                stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Write);
                formatter.Serialize(stream, VERSION);
                formatter.Serialize(stream, configuration);
                
            }
            catch (Exception e)
            {
                // Failures are only traced and logged; the caller gets no exception or return
                // value telling it the save did not happen.
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }
            finally
            {
                // Stream is null when opening the file failed, so there is nothing to flush or
                // close in that case.
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads every settings group from ConfigurationHelper into serializable saving objects;
        /// the seven groups are passed to the SavedConfiguration constructor in a fixed order.
        /// </summary>
        private static SavedConfiguration CreateSavedConfiguration()
        {
            // Enum settings are turned into strings here: encoding becomes the UTF-8 or UTF-16
            // literal, separator becomes the comma or tab resource text, and RestoreConfiguration
            // maps them back.
            var generalConfigurationSavings = new GeneralConfigurationSavings
                {
                    LanguageCode = ConfigurationHelper.UILocalizationConfiguration.LanguageCode,
                    SaveDeletedFiles = ConfigurationHelper.FileSystemDumpConfiguration.SaveDeletedFiles,
                    MarkDeletedFiles = ConfigurationHelper.FileSystemDumpConfiguration.MarkDeletedFiles,
                    CsvEncoding = ConfigurationHelper.CSVExportConfiguration.ExportEncoding == CSVEncoding.UTF8 ? CSV_ENCODING_UTF8 : CSV_ENCODING_UTF16,
                    CsvSeparator = ConfigurationHelper.CSVExportConfiguration.Separator == CSVSeparator.Comma ? CSV_SEPARATOR_COMMA : CSV_SEPARATOR_TAB,
                    AutomaticallyVerifyImagesHashes = ConfigurationHelper.UfdConfiguration.AutomaticallyVerifyImagesHashes,
                    SuggestLoadingSessionFile = ConfigurationHelper.SessionSettingsConfiguration.SuggestLoadingSessionFile,
                    DisableHighlights = ConfigurationHelper.MemoryRangeConfiguration.DisableHighlights,
                    CheckAllEntities = ConfigurationHelper.ViewsConfiguration.CheckAllEntities,
                    AnalyticsPhoneDigits = ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits,
                    RecoverDeletedData = ConfigurationHelper.ViewsConfiguration.RecoverDeletedData,
                    ShowTranslationByDefault = ConfigurationHelper.ViewsConfiguration.ShowTranslationByDefault,
                    RemoveGarbage = ConfigurationHelper.ViewsConfiguration.RemoveGarbage,
                    TimeZoneId = ConfigurationHelper.TimeZoneConfiguration.TimeZoneId,
                    ShiftTimestamps = ConfigurationHelper.TimeZoneConfiguration.ShiftTimestamps,
                    EnableDaylightSavings = ConfigurationHelper.TimeZoneConfiguration.EnableDaylightSavings
                }; 

			// Both lists start empty, so a configuration with no data files or signatures is still
			// saved with non-null lists.
			var dataFilesConfigurationSavings = new DataFilesConfigurationSavings
				{
					DataFilesConfigurationSavingsEntries = new List<DataFilesConfigurationSavingsEntry>(),
					SignatureConfigletSavingsEntries = new List<SignatureConfigletSavingsEntry>()
				};
            // One saving entry per data file, copied field by field in the configuration's current
            // order.
            foreach (var item in ConfigurationHelper.DataFilesConfiguration.DataFiles)
            {
                var entry = new DataFilesConfigurationSavingsEntry()
                {
                    Description = item.Description,
                    Active = item.Active,
                    EntryId = item.EntryId,
                    TagAs = item.TagAs,
                    Extensions = item.Extensions
                };

                dataFilesConfigurationSavings.DataFilesConfigurationSavingsEntries.Add(entry);
            }
			
			// Signature entries keep DataFileId, which is the only link back to their data file
			// after a reload.
			foreach (var item in ConfigurationHelper.DataFilesConfiguration.Signatures)
			{
				var entry = new SignatureConfigletSavingsEntry()
				{
					DataFileId = item.DataFileId,
					Active = item.Active,
					Footer = item.Footer,
					Header = item.Header,
					MaxFooterOffset = item.MaxFooterOffset,
					MaxHeaderOffset = item.MaxHeaderOffset,
					Name = item.Name
				};

				dataFilesConfigurationSavings.SignatureConfigletSavingsEntries.Add(entry);
			}

			// InfoBase is stored as its int value and cast back to HexInfoBase on load; colors and
			// the font are stored as their own types, which is why the binder admits Color and
			// Font.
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
			// Only the keys in HexViewModelsKeys are saved, regardless of what else KnownModels
			// holds.
			var hexViewModelsConfigurationSavings = new HexViewModelsConfigurationSavings {HexColorConfigletSavings = new List<HexColorConfigletSavings>()};
			foreach (var keyString in HexViewModelsKeys)
			{
				// Name is saved but RestoreConfiguration only copies BackColor and ForeColor back,
				// matching entries by KeyString.
				var hexColorConfigletSavings = new HexColorConfigletSavings
					{
						BackColor = ConfigurationHelper.HexDataViewConfiguration.KnownModels[keyString].BackColor,
						ForeColor = ConfigurationHelper.HexDataViewConfiguration.KnownModels[keyString].ForeColor,
						Name = ConfigurationHelper.HexDataViewConfiguration.KnownModels[keyString].Name,
						KeyString = keyString
					};
				hexViewModelsConfigurationSavings.HexColorConfigletSavings.Add(hexColorConfigletSavings);
			}
			
			// Additional fields are copied one to one; FieldType is stored as the enum's name so
			// GetAdditionalFieldConfig can parse it back.
			var additionalFieldsConfigurationSavings = new AdditionalFieldsConfigurationSavings {AdditonalFieldConfigletSavings = new List<AdditonalFieldConfigletSavings>()};
			foreach (var item in ConfigurationHelper.ReportConfiguration.AddtionalFields)
			{
				var entry = new AdditonalFieldConfigletSavings
					{
						IsList = item.IsList,
						Name = item.Name,
						DefaultValue = item.DefaultValue,
						Options = item.Options,
						Required = item.Required,
						FieldType = item.FieldType.ToString(),
						IsSystem = item.IsSystem
					};
				additionalFieldsConfigurationSavings.AdditonalFieldConfigletSavings.Add(entry);
			}

			var reportDefaultsConfigurationSavings = new ReportDefaultsConfigurationSavings
				{
					ReportDefaultConfigletSavings = new List<ReportDefaultConfigletSavings>()
				};
			// Grouping by ReportType and then flattening reorders entries so all defaults of one
			// report type are contiguous, groups appearing in order of first occurrence.
			foreach (var group in from i in ConfigurationHelper.ReportConfiguration.ReportDefaults group i by i.ReportType into g select g)
			{
				foreach (var item in group)
				{
					var entry = new ReportDefaultConfigletSavings
						{
							Name = item.Name,
							ReportType = item.ReportType,
							StringValue = item.ReportType,
							ValueType = item.ValueType,
							Key = item.DbKey
						};
					// Values are reduced to strings: null stays null, HtmlData uses its ToString,
					// ImageData and DefaultReportPathData keep only their Path, and any other
					// value uses its ToString; RestoreConfiguration rebuilds them from ValueType.
					if (item.Value == null)
						entry.Value = null;
					else if (item.Value is HtmlData)
						entry.Value = ((HtmlData)item.Value).ToString();
					else if (item.Value is ImageData)
						entry.Value = ((ImageData)item.Value).Path;
					else if (item.Value is DefaultReportPathData)
						entry.Value = ((DefaultReportPathData)item.Value).Path;
					else
						entry.Value = item.Value.ToString();

					reportDefaultsConfigurationSavings.ReportDefaultConfigletSavings.Add(entry);
				}
			}

			var postChainPluginsConfigurationSavings = new PostChainPluginsConfigurationSavings
				{
					PostChainPluginConfigletsSavings = new List<IPostChainPluginConfigletSavings>()
				};
			// Cast throws InvalidCastException for any plugin that is not a
			// PostChainPluginConfigletV2; that exception is not caught here and reaches the
			// SaveCurrentSettings caller.
			foreach (var item in ConfigurationHelper.PostChainPluginsConfiguration.Plugins.Cast<PostChainPluginConfigletV2>())
			{
				var entry = new PostChainPluginConfigletSavingsV2()
					{
						PlugName = item.PlugName,
						IsEnabled = item.IsEnabled
					};
				postChainPluginsConfigurationSavings.PostChainPluginConfigletsSavings.Add(entry);
			}

            // Argument order must match the SavedConfiguration constructor's parameter order.
            return new SavedConfiguration(generalConfigurationSavings, dataFilesConfigurationSavings, hexViewConfigurationSavings, hexViewModelsConfigurationSavings, additionalFieldsConfigurationSavings, reportDefaultsConfigurationSavings, postChainPluginsConfigurationSavings);
        }

        /// <summary>
        /// A null result means the file was missing, unreadable, the wrong version or held a
        /// disallowed type; in that case nothing is restored and SaveAllConfigurations is not
        /// called.
        /// </summary>
        public static void LoadConfigurationSettings(string fileName)
        {
            var savedConfiguration = GetSavedConfigurationFromFile(fileName);
            if (savedConfiguration == null)
                return;
            RestoreConfiguration(savedConfiguration);
        }

        /// <summary>
        /// Returns the deserialized configuration or null; it never throws, and the stream is
        /// closed on every path.
        /// </summary>
        private static SavedConfiguration GetSavedConfigurationFromFile(string fileName)
        {
            Stream stream = null;
            try
            {
                // The binder restricts which types BinaryFormatter may instantiate; a disallowed
                // type raises a SerializationException that the catch below turns into null.
                IFormatter formatter = new BinaryFormatter { Binder = new SavedConfigurationBinder() };
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The first object must be the boxed int written by SaveConfiguration; a file
                // starting with anything else fails the cast and lands in the catch.
                var version = (int)formatter.Deserialize(stream);
                if (version != VERSION)
                {
                    TraceService.Trace(TraceLevel.Error, "invalid serialization version.. aborting session load");
                    stream.Close();
                    return null;
                }
                // DeserializeConfiguration handles its own errors and returns null, so the stream
                // is still closed here afterwards.
                var configuration = DeserializeConfiguration(stream, formatter);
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
        /// Signature matches DeserializeConfiguration: a positioned stream and formatter in, a
        /// configuration or null out.
        /// </summary>
        public delegate SavedConfiguration AsyncCaller(Stream stream, IFormatter formatter);

        /// <summary>
        /// Reads the second object from a stream already positioned after the version; a failed
        /// read or a wrong object type is logged and yields null.
        /// </summary>
        private static SavedConfiguration DeserializeConfiguration(Stream stream, IFormatter formatter)
        {
            try
            {
                return (SavedConfiguration)formatter.Deserialize(stream);
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Applies a loaded configuration in four independent try blocks (general and plugins, data
        /// files, hex view, report settings), so a failure in one section is logged and the later
        /// sections still run.
        /// </summary>
        private static void RestoreConfiguration(SavedConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }
            try
            {
                // An empty language code leaves the current UI language unchanged.
                if (configuration.GeneralConfigurationSavings.LanguageCode.Length > 0)
                    ConfigurationHelper.UILocalizationConfiguration.LanguageCode = configuration.GeneralConfigurationSavings.LanguageCode;

                if (configuration.GeneralConfigurationSavings != null)
                {
                    ConfigurationHelper.FileSystemDumpConfiguration.SaveDeletedFiles = configuration.GeneralConfigurationSavings.SaveDeletedFiles;
                    ConfigurationHelper.FileSystemDumpConfiguration.MarkDeletedFiles = configuration.GeneralConfigurationSavings.MarkDeletedFiles;
                    // Exact string comparisons: for example a stored separator of the comma
                    // resource text gives Comma, while any other text, including a differently
                    // localized comma, gives Tab.
                    ConfigurationHelper.CSVExportConfiguration.ExportEncoding = configuration.GeneralConfigurationSavings.CsvEncoding == CSV_ENCODING_UTF8 ? CSVEncoding.UTF8 : CSVEncoding.UTF16;
                    ConfigurationHelper.CSVExportConfiguration.Separator = configuration.GeneralConfigurationSavings.CsvSeparator == CSV_SEPARATOR_COMMA ? CSVSeparator.Comma : CSVSeparator.Tab;
                    ConfigurationHelper.UfdConfiguration.AutomaticallyVerifyImagesHashes = configuration.GeneralConfigurationSavings.AutomaticallyVerifyImagesHashes;
                    ConfigurationHelper.SessionSettingsConfiguration.SuggestLoadingSessionFile = configuration.GeneralConfigurationSavings.SuggestLoadingSessionFile;
                    ConfigurationHelper.MemoryRangeConfiguration.DisableHighlights = configuration.GeneralConfigurationSavings.DisableHighlights;
                    ConfigurationHelper.ViewsConfiguration.CheckAllEntities = configuration.GeneralConfigurationSavings.CheckAllEntities;
                    ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits = configuration.GeneralConfigurationSavings.AnalyticsPhoneDigits;
                    ConfigurationHelper.ViewsConfiguration.RecoverDeletedData = configuration.GeneralConfigurationSavings.RecoverDeletedData;
                    ConfigurationHelper.ViewsConfiguration.RemoveGarbage = configuration.GeneralConfigurationSavings.RemoveGarbage;
                    ConfigurationHelper.ViewsConfiguration.ShowTranslationByDefault = configuration.GeneralConfigurationSavings.ShowTranslationByDefault;
                    ConfigurationHelper.TimeZoneConfiguration.TimeZoneId = configuration.GeneralConfigurationSavings.TimeZoneId;
                    ConfigurationHelper.TimeZoneConfiguration.ShiftTimestamps = configuration.GeneralConfigurationSavings.ShiftTimestamps;
                    ConfigurationHelper.TimeZoneConfiguration.EnableDaylightSavings = configuration.GeneralConfigurationSavings.EnableDaylightSavings;
                }
				
				// Plugin list is replaced, not merged: existing plugins are cleared and each saved
				// entry is converted back as a PostChainPluginConfigletSavingsV2.
				if (configuration.PostChainPluginsConfigurationSavings != null)
				{
					ConfigurationHelper.PostChainPluginsConfiguration.Plugins.Clear();
					foreach (var item in configuration.PostChainPluginsConfigurationSavings.PostChainPluginConfigletsSavings)
                        ConfigurationHelper.PostChainPluginsConfiguration.Plugins.Add(GetPostChainPluginConfig(item as PostChainPluginConfigletSavingsV2));
				}
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }

            try
            {
                // Data files and signatures are both cleared before re-adding, so the saved lists
                // fully replace the current ones.
                if (configuration.DataFilesConfigurationSavings != null)
                {
				    ConfigurationHelper.DataFilesConfiguration.DataFiles.Clear();
				    ConfigurationHelper.DataFilesConfiguration.Signatures.Clear();
                    foreach (var entry in configuration.DataFilesConfigurationSavings.DataFilesConfigurationSavingsEntries)
					{
						var configlet = new DataFilesConfigurationEntry()
							{
							Description = entry.Description,
							Active = entry.Active,
							EntryId = entry.EntryId,
							TagAs = entry.TagAs,
							Extensions = entry.Extensions
							};

						ConfigurationHelper.DataFilesConfiguration.DataFiles.Add(configlet);
					}
					
					foreach (var signature in configuration.DataFilesConfigurationSavings.SignatureConfigletSavingsEntries)
					{
						var configlet = new SignatureConfiglet
							{
							Active = signature.Active,
							Footer = signature.Footer,
							Header = signature.Header,
							MaxFooterOffset = signature.MaxFooterOffset,
							MaxHeaderOffset =  signature.MaxHeaderOffset,
							Name = signature.Name,
							DataFileId = signature.DataFileId
						};
                        
                        ConfigurationHelper.DataFilesConfiguration.Signatures.Add(configlet);
					}

                }
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }

            try
            {
                // Hex colors, font and InfoBase are restored only when this section exists; the
                // color models below are handled inside the same check.
                if (configuration.HexViewConfigurationSavings != null)
				{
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
                    ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerBgColor = configuration.HexViewConfigurationSavings.HighlightsMarkerBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.HighlightsMarkerTextColor = configuration.HexViewConfigurationSavings.HighlightsMarkerTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerBgColor = configuration.HexViewConfigurationSavings.FileChunkMarkerBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerTextColor = configuration.HexViewConfigurationSavings.FileChunkMarkerTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveBgColor = configuration.HexViewConfigurationSavings.FileChunkMarkerActiveBgColor;
                    ConfigurationHelper.HexDataViewConfiguration.FileChunkMarkerActiveTextColor = configuration.HexViewConfigurationSavings.FileChunkMarkerActiveTextColor;
                    ConfigurationHelper.HexDataViewConfiguration.Font = configuration.HexViewConfigurationSavings.Font;
					ConfigurationHelper.HexDataDisplayerConfiguration.InfoBase = (HexInfoBase)configuration.HexViewConfigurationSavings.InfoBase;

					// Entries are grouped by KeyString and only the first of each group is
					// applied, so duplicate keys in a file are ignored; only models that
					// KnownModels reports as non-null are updated.
					foreach (var item in configuration.HexViewModelsConfigurationSavings.HexColorConfigletSavings.GroupBy(h => h.KeyString))
					{
                        if (ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key] != null)
                        {
                            ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key].BackColor = item.FirstOrDefault().BackColor;
                            ConfigurationHelper.HexDataViewConfiguration.KnownModels[item.Key].ForeColor = item.FirstOrDefault().ForeColor;
                        }
                	}
				}
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }

            try
            {
                // Additional fields are cleared and rebuilt from the saved list; a field type that
                // fails to parse becomes String in GetAdditionalFieldConfig.
                ConfigurationHelper.ReportConfiguration.AddtionalFields.Clear();
                var addFields = configuration.AdditionalFieldsConfigurationSavings.AdditonalFieldConfigletSavings.Select(GetAdditionalFieldConfig);
                ConfigurationHelper.ReportConfiguration.AddtionalFields.AddRange(addFields);

                // Report defaults are cleared and rebuilt; an entry whose ValueType no longer
                // resolves to a type is skipped rather than added.
                ConfigurationHelper.ReportConfiguration.ReportDefaults.Clear();
                foreach (var items in configuration.ReportDefaultsConfigurationSavings.ReportDefaultConfigletSavings.GroupBy(r => r.ReportType))
                {
                    foreach (var item in items)
                    {
                        // Configlet is constructed before the type check, but it is only added
                        // when the type resolves, since the null check below continues past the
                        // Add.
                        var configlet = new ReportDefaultConfiglet(Type.GetType(item.ValueType), item.Name, items.Key) { DbKey = item.Key };
                        var type = Type.GetType(item.ValueType);
                        if (type == null)
                            continue;
                        var typeConverter = TypeDescriptor.GetConverter(type);
                        // Types whose TypeConverter accepts strings are parsed with the invariant
                        // culture; the switch handles the rest by the lowercase name of the type.
                        if (typeConverter != null && typeConverter.CanConvertFrom(typeof(string)))
                        {
                            configlet.Value = typeConverter.ConvertFromInvariantString(item.Value);
                        }
                        else
                        {
                            switch (Type.GetType(item.ValueType).Name.ToLower())
                            {
                                case "string":
                                    configlet.Value = item.Value;
                                    break;
                                case "htmldata":
                                    // Empty strings become null for HtmlData, ImageData and
                                    // DefaultReportPathData, mirroring how a null value was saved.
                                    configlet.Value = item.Value.Length > 0 ? new HtmlData() { Html = item.Value } : null;
                                    break;
                                case "imagedata":
                                    configlet.Value = item.Value.Length > 0 ? new ImageData() { Path = item.Value } : null;
                                    break;
                                case "defaultreportpathdata":
                                    configlet.Value = item.Value.Length > 0 ? new DefaultReportPathData(){ Path = item.Value } : null;
                                    break;
                                case "fontdata":
                                    if(item.Value.Length == 0)
                                        configlet.Value = null;
									else
									{
										// FontData text has exactly three '|' separated parts
										// (name, regular path, bold path) and the literal NULL
										// stands for null; e.g. "Arial|NULL|b.ttf" gives Name
										// "Arial", FontRegularPath null, FontBoldPath "b.ttf",
										// while two or four parts give a null value.
										var font = item.Value.Split('|');
										if (font.Count() != 3)
							                configlet.Value = null;
										else
							                configlet.Value = new FontData()
							                               {
							                               		Name = font[0] == "NULL" ? null : font[0],
							                               		FontRegularPath = font[1] == "NULL" ? null : font[1],
							                               		FontBoldPath = font[2] == "NULL" ? null : font[2]
							                               };
									}
					                break;

                            }
                        }
                        ConfigurationHelper.ReportConfiguration.ReportDefaults.Add(configlet);
                    }
                }
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
            }

            // Persists whatever was restored, including sections applied before a later section
            // failed.
            ConfigurationHelper.SaveAllConfigurations();
        }

        /// <summary>
        /// Rebuilds an additional field from its saving; FieldType is parsed case-insensitively
        /// from the stored enum name, and a name that matches no member falls back to String.
        /// </summary>
        private static AdditionalFieldConfiglet GetAdditionalFieldConfig(AdditonalFieldConfigletSavings saving)
        {
            AdditionalFieldType fieldType;
            var result = Enum.TryParse(saving.FieldType, true, out fieldType);
            return new AdditionalFieldConfiglet
                {
                    Name = saving.Name,
                    IsList = saving.IsList,
                    Required = saving.Required,
                    Options = saving.Options,
                    DefaultValue = saving.DefaultValue,
                    FieldType = result ? fieldType : AdditionalFieldType.String,
                    IsSystem = saving.IsSystem
                };
        }

        /// <summary>
        /// Copies the plugin name and enabled flag into a new V2 configlet; these two fields are
        /// all that is saved for a plugin.
        /// </summary>
        private static PostChainPluginConfigletV2 GetPostChainPluginConfig(PostChainPluginConfigletSavingsV2 saving)
		{
			var result = new PostChainPluginConfigletV2();
			result.PlugName = saving.PlugName;
			result.IsEnabled = saving.IsEnabled;
			return result;
		}

        /// <summary>
        /// Admits only the types that SaveConfiguration writes, so a file from elsewhere builds no other
        /// object: any other type fails the load as a file that cannot be read does.
        /// </summary>
        private sealed class SavedConfigurationBinder : SerializationBinder
        {
            /// <summary>
            /// Whitelist checked by IsSaved; a type added to the saved graph must also be listed
            /// here, or loading files that contain it fails.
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

            /// <summary>
            /// Resolves the type from its name joined with its assembly name; an unresolvable or
            /// unlisted type throws, which GetSavedConfigurationFromFile reports by returning null.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsSaved(type))
                    throw new SerializationException("A saved configuration holds no " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays are checked by element type and generics only as List&lt;T&gt; with a listed
            /// T; e.g. List&lt;DataFilesConfigurationSavingsEntry&gt; passes, while a Dictionary of
            /// listed types fails because its generic definition is not List&lt;&gt;.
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
