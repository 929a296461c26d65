/*
 * A configuration section named "CSVExport" with two settings, the field separator and the text
 * encoding of CSV exports. Each setter raises OnPropertyChanged only when the value actually
 * changes.
 */
using Services.Configuration;

namespace TableExport
{
    [ConfigurationSection("CSVExport")]
    public class CSVExportConfiguration : ConfigurationSection
    {
        private CSVSeparator _separator;
        private CSVEncoding _exportEncoding;

        [PropertySettings(CSVSeparator.Tab)]
        public CSVSeparator Separator
        {
            get { return _separator; }
            set
            {
                // Returning early on an equal value means assigning the current separator raises
                // no change notification.
                if (_separator == value) return;
                _separator = value;
                OnPropertyChanged();
            }
        }

        [PropertySettings(CSVEncoding.UTF16)]
        public CSVEncoding ExportEncoding
        {
            get { return _exportEncoding; }
            set
            {
                // Same guard as Separator: no notification unless the encoding really changes.
                if (_exportEncoding == value) return;
                _exportEncoding = value;
                OnPropertyChanged();
            }
        }
    }
}
