/*
 * Holds one configurable additional field as Configlet properties: its name, type, default,
 * options and flags.
 */
using System.Xml.Serialization;

namespace Services.Configuration {
	public class AdditionalFieldConfiglet : Configlet {
		private string _defaultValue;

		[PropertySettings]
		public string Name { get; set; }

		[PropertySettings]
		public bool Required { get; set; }

		[PropertySettings]
		public bool IsList { get; set; }

		[PropertySettings]
		public string DefaultValue {
			get { return _defaultValue; }
			// DefaultValue is the only property here that raises a change notification; the others
			// change silently.
			set {
				_defaultValue = value;
				OnPropertyChanged("DefaultValue");
			}
		}

		[PropertySettings]
		public string Options { get; set; }

		[PropertySettings]
		public AdditionalFieldType FieldType { get; set; }

		[PropertySettings]
		public bool IsSystem { get; set; }

		public string LocalizedKey { get; set; }

		public bool MultipleLines { get; set; }

		/// <summary>
		/// Maps a field type to its resource key: None gives an empty string, and any other member
		/// gives "ReportTemplate" followed by the member name.
		/// </summary>
		public static string GetLocalizedKeyByType(AdditionalFieldType type) {
			if (type == AdditionalFieldType.None) {
				return string.Empty;
			}

			return string.Format("ReportTemplate{0}", type);
		}
	}
}
