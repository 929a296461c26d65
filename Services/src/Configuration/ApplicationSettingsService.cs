/*
 * Loads application settings from ApplicationSettings.xml beside the entry assembly when the class
 * is first used, and writes them back on request.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Services.Configuration {
	public static class ApplicationSettingsService {
		private static readonly string SettingsFile;

		public static ApplicationSettingsStructure ApplicationSettings;

		static ApplicationSettingsService() {
			SettingsFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ApplicationSettings.xml");
			// A missing file is first written with default values, so the load below always reads
			// from disk.
			if (!File.Exists(SettingsFile)) {
				ApplicationSettings = new ApplicationSettingsStructure();
				SaveConfiguration();
			}
			XmlSerializer serializer = new XmlSerializer(typeof(ApplicationSettingsStructure));
			using (StreamReader reader = new StreamReader(SettingsFile)) {
				ApplicationSettings = (ApplicationSettingsStructure)serializer.Deserialize(reader.BaseStream);
			}
		}

		/// <summary>
		/// Overwrites the file with whatever ApplicationSettings currently holds.
		/// </summary>
		public static void SaveConfiguration() {
			XmlSerializer serializer = new XmlSerializer(typeof(ApplicationSettingsStructure));
			using (StreamWriter writer = new StreamWriter(SettingsFile)) {
				serializer.Serialize(writer.BaseStream, ApplicationSettings);
			}
		}
	}

	public class ApplicationSettingsStructure {
		/// <summary>
		/// XmlSerializer leaves out a property whose value equals its DefaultValue, so false and
		/// null are not written to the file.
		/// </summary>
		[DefaultValue(false)]
		public bool IsBitDefenderUpdated { get; set; }

		[DefaultValue(null)]
		public DateTime? LastBitDefenderUpdate { get; set; }
	}
}
