/*
 * Declares the stored form of the data-file settings as a configuration section named "DataFiles".
 * The section holds two flat collections: category entries indexed by EntryId, and signatures that
 * point back to their category through DataFileId. Each property setter stores the value and
 * raises a change notification. The entry setters skip both steps when the new value equals the
 * current one.
 */
using Services.Configuration;
using System;

namespace DataFilesConfig.DataFiles
{
    /// <summary>
    /// Data files configuration entry
    /// </summary>
    [ConfigurationSection("DataFiles")]
    public class DataFilesConfiguration : ConfigurationSection
    {
        // ReSharper disable once UseObjectOrCollectionInitializer
        public DataFilesConfiguration()
        {
            // Both collections receive the section as owner. The DataFiles collection also
            // receives a key selector, so its entries are indexed by EntryId.
            Signatures = new ConfigletCollection<SignatureConfiglet>(this);
            DataFiles  = new IndexingConfigletCollection<DataFilesConfigurationEntry, Guid>(this,
                                                                                         item => item.EntryId);
        }

        public ConfigletCollection<SignatureConfiglet> Signatures { get; private set; }

        public IndexingConfigletCollection<DataFilesConfigurationEntry, Guid> DataFiles { get; private set; }

        private bool _tagUncategorized;
        /// <summary>
        /// Unlike the entry properties, this setter raises the notification even when the value is
        /// unchanged.
        /// </summary>
        [PropertySettings(false)]
        public bool TagUncategorized
        {
            get { return _tagUncategorized; }
            set
            {
                _tagUncategorized = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This forces the Context Analyzer to refresh its data files configuration data
        /// </summary>
        [PropertySettings(false)]
        public bool IsDataFilesConfigDirty { get; set; }
    }

    /// <summary>
    /// One stored category. Its Extensions property holds the whole pattern list as one
    /// semicolon-joined string, which DataFilesViewModel splits on load and joins on save.
    /// </summary>
    public class DataFilesConfigurationEntry : Configlet
    {
        // ReSharper disable once UseObjectOrCollectionInitializer
        public DataFilesConfigurationEntry()
        {
        }

        private Guid _entryId;
        [PropertySettings]
        public Guid EntryId
        {
            get { return _entryId; }
            set
            {
                // Equal guids return early, so assigning the same value raises no notification.
                if (value == _entryId) return;
                _entryId = value;
                OnPropertyChanged();
            }
        }

        private bool _active;
        [PropertySettings(true)]
        public bool Active
        {
            get { return _active; }
            set
            {
                if (value == _active) return;
                _active = value;
                OnPropertyChanged();
            }
        }

        private Guid _dataFileId;
        [PropertySettings]
        public Guid DataFileId
        {
            get { return _dataFileId; }
            set
            {
                if (value == _dataFileId) return;
                _dataFileId = value;
                OnPropertyChanged();
            }
        }

        private string _tagAs;
        [PropertySettings("Other")]
        public string TagAs
        {
            get { return _tagAs; }
            set
            {
                if (value == _tagAs) return;
                _tagAs = value;
                OnPropertyChanged();
            }
        }

        private string _description;
        [PropertySettings]
        public string Description
        {
            get { return _description; }
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// String form of the extension list. A null value here makes the view model's split throw
        /// on load.
        /// </summary>
        private string _extensions;
        [PropertySettings]
        public string Extensions
        {
            get { return _extensions; }
            set
            {
                if (value == _extensions) return;
                _extensions = value;
                OnPropertyChanged();
            }
        }
    }
}
