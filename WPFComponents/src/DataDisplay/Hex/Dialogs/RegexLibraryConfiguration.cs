/*
 * Configuration section keyed "RegexLibrary" that holds the path of a regex library file. It
 * defaults to Default.rel in the Regex folder under the application's run path, and the setter
 * raises a change notification only when the value actually differs.
 */
namespace WPFComponents.DataDisplay.Hex.Dialogs {
    using global::Services.Application;
    using global::Services.Configuration;

    [ConfigurationSectionAttribute("RegexLibrary")]
    internal class RegexLibraryConfiguration : ConfigurationSection {
        private string _libraryFile;

        public RegexLibraryConfiguration() {
            string file = ApplicationService.RunPath + @"\Regex\Default.rel";
            LibraryFile = file;
        }

        [PropertySettingsAttribute()]
        public string LibraryFile {
            get { return _libraryFile; }
            set {
                if (value != _libraryFile) {
                    _libraryFile = value;
                    base.OnPropertyChanged();
                }
            }
        }
    }
}
