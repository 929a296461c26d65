/*
 * Stored form of one signature, kept in the section's flat Signatures collection and tied to its
 * category entry by DataFileId. Each property follows the same pattern: the setter returns early
 * on an equal value, and otherwise stores it and raises a change notification. Header and Footer
 * hold pattern text as entered, and the two offsets are plain integers.
 */
using System;
using Services.Configuration;

namespace DataFilesConfig.DataFiles
{
    public class SignatureConfiglet : Configlet
    {
        // ReSharper disable once UseObjectOrCollectionInitializer
        public SignatureConfiglet()
        {
        }

        /// <summary>
        /// Must equal the EntryId of a stored category entry. The view model's loader throws when
        /// it finds no entry with this id.
        /// </summary>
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

        private string _name;
        [PropertySettings]
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name) return;
                _name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored as text, not bytes. Backslash sequences written in the defaults arrive here as
        /// literal characters.
        /// </summary>
        private string _header;
        [PropertySettings]
        public string Header
        {
            get { return _header; }
            set
            {
                if (value == _header) return;
                _header = value;
                OnPropertyChanged();
            }
        }

        private string _footer;
        [PropertySettings]
        public string Footer
        {
            get { return _footer; }
            set
            {
                if (value == _footer) return;
                _footer = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The view model copies both offsets unchanged in each direction. The default signatures
        /// leave them at zero.
        /// </summary>
        private int _maxHeaderOffset;
        [PropertySettings(0)]
        public int MaxHeaderOffset
        {
            get { return _maxHeaderOffset; }
            set
            {
                if (value == _maxHeaderOffset) return;
                _maxHeaderOffset = value;
                OnPropertyChanged();
            }
        }

        private int _maxFooterOffset;
        [PropertySettings(0)]
        public int MaxFooterOffset
        {
            get { return _maxFooterOffset; }
            set
            {
                if (value == _maxFooterOffset) return;
                _maxFooterOffset = value;
                OnPropertyChanged();
            }
        }
    }
}
