using Services.Configuration;

namespace Services.FileSystemDump
{
    /// <summary>
    /// Settings of the file system dump: whether deleted files are written, whether their names
    /// are marked as deleted, and whether a file whose name is already taken in its folder is
    /// written under a new name instead of being skipped.
    /// </summary>
    [ConfigurationSection("FileSystemDump")]
    public class FileSystemDumpConfiguration : ConfigurationSection
    {
        private bool _saveDeletedFiles;
        private bool _markDeletedFiles;
        private bool _renageDuplicateFiles;

        [PropertySettings(true)]
        public bool SaveDeletedFiles
        {
            get { return _saveDeletedFiles; }
            set { _saveDeletedFiles = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool MarkDeletedFiles
        {
            get { return _markDeletedFiles; }
            set { _markDeletedFiles = value; OnPropertyChanged(); }
        }

        [PropertySettings(true)]
        public bool RenageDuplicateFiles
        {
            get { return _renageDuplicateFiles; }
            set { _renageDuplicateFiles = value; OnPropertyChanged(); }
        }
    }
}
