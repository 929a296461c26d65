/*
 * Holds one editable watch-list term with its match-case, whole-word and colour settings, and
 * reports value changes, edit state and validation results to a bound grid. The current values
 * live in the _entryData struct, and _originalData is the saved baseline that IsDirty compares
 * against until ResetIsDirty copies the current values over it. BeginEdit snapshots the values
 * into _backupData, CancelEdit restores them and EndEdit discards the snapshot, so calls follow
 * the IEditableObject order of begin, then end or cancel. Validation runs through the string
 * indexer, which also updates IsValid as it goes.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Common.Resources;
using Point = System.Windows.Point;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListEntry: INotifyPropertyChanged, IEditableObject, IDataErrorInfo
    {
		/// <summary>
		/// Entries shorter than this many characters fail validation, so a single-character value
		/// such as "a" is rejected.
		/// </summary>
		private const int MinEntryLength = 2;

		private WatchListEntryData _entryData;
		private WatchListEntryData _backupData;
		private WatchListEntryData _originalData;
		private bool _inEditingMode;
		private bool _isValid = true;
        private bool _notUnique;


		/// <summary>
		/// Because this is a struct, assigning one instance to another copies all four fields,
		/// which lets the current, backup and original sets change independently.
		/// </summary>
		private struct WatchListEntryData
		{
			internal string entryValue;
			internal bool matchCase;
			internal bool wholeWord;
			internal Color matchColor;
		}

        public WatchListEntry(string entryValue, Color matchColor, bool matchCase = false, bool findWholeWordOnly = false)
        {
            _entryData = new WatchListEntryData
            {
                entryValue = entryValue,
                matchCase = matchCase,
                wholeWord = findWholeWordOnly,
				matchColor = matchColor
            };

            _originalData = new WatchListEntryData
            {
                entryValue = entryValue,
                matchCase = matchCase,
                wholeWord = findWholeWordOnly,
				matchColor = matchColor
            };
            
        }

		/// <summary>
		/// Reads false for the whole of an edit, even when values differ from the baseline. The
		/// comparison only counts after EndEdit or CancelEdit, and both of those raise an IsDirty
		/// notification.
		/// </summary>
		public bool IsDirty { get { return !_inEditingMode && (_originalData.entryValue != EntryValue || _originalData.matchCase != MatchCase || _originalData.wholeWord != FindWholeWordOnly || _originalData.matchColor != MatchColor); } }

        /// <summary>
        /// True only during an edit, when the value captured by BeginEdit was non-empty and the
        /// current value is null or empty. For example, "foo" cleared to "" gives true.
        /// </summary>
        public bool LostContent { get { return _inEditingMode && (!string.IsNullOrEmpty(_backupData.entryValue) && string.IsNullOrEmpty(_entryData.entryValue)); } }

        public bool NotUnique
        {
            get { return _notUnique; }
            set
            {
                // Also raises EntryValue so that bindings validating through IDataErrorInfo query
                // the indexer for EntryValue again and show or clear the uniqueness message.
                if (value != _notUnique)
                {
                    _notUnique = value;
                    OnPropertyChanged("EntryValue");
                    OnPropertyChanged("NotUnique");
                }
            }
        }

        public bool EmptyOrTooShort
        {
            get
            {
                // Whitespace-only text counts as empty, so "   " fails even though its length
                // passes. Otherwise "ab" (length 2) passes and "a" fails.
                if (String.IsNullOrWhiteSpace(EntryValue))
                {
                    return true;
                }
                return EntryValue.Length < MinEntryLength;
            }
        }


        public string EntryValue
        {
            get { return _entryData.entryValue; }
            set
            {
                if (_entryData.entryValue == value) return;
                _entryData.entryValue = value;
                OnPropertyChanged("EntryValue");
                OnPropertyChanged("IsDirty");
                // Only the value setter raises LostContent, since that flag depends only on the
                // entry text.
                OnPropertyChanged("LostContent");
            }
        }

        public bool MatchCase
        {
            get { return _entryData.matchCase; }
            set
            {
                if (_entryData.matchCase == value) return;
                _entryData.matchCase = value;
                OnPropertyChanged("MatchCase");
                OnPropertyChanged("IsDirty");
            }
        }

        public bool FindWholeWordOnly
        {
            get { return _entryData.wholeWord; }
            set
            {
                if (_entryData.wholeWord == value) return;
                _entryData.wholeWord = value;
                OnPropertyChanged("FindWholeWordOnly");
                OnPropertyChanged("IsDirty");
            }
        }

		public Color MatchColor
		{
			get { return _entryData.matchColor; }
			set
			{
				if (_entryData.matchColor == value) return;
				_entryData.matchColor = value;
				OnPropertyChanged("MatchColor");
				OnPropertyChanged("IsDirty");
			}
		}

		public void ResetIsDirty()
		{
			// Copies the current struct as the new baseline, so IsDirty reads false until a
			// property changes again.
			_originalData = _entryData;
			OnPropertyChanged("IsDirty");
		}

		private void OnPropertyChanged(string prop)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;


		public void BeginEdit()
		{
			// Captures all current values. Calling this again mid-edit replaces the snapshot with
			// the already-edited values.
			_backupData = _entryData;
			_inEditingMode = true;
		}

		public void EndEdit()
		{
			if (_inEditingMode)
			{
				// Drops the snapshot and leaves the edited values in _entryData as the result.
				_backupData = default(WatchListEntryData);
				_inEditingMode = false;
				OnPropertyChanged("IsDirty");
			}
		}

		public void CancelEdit()
		{
			if (_inEditingMode)
			{
				// One struct copy restores all four values together.
				_entryData = _backupData;
				_inEditingMode = false;
				// assume the values changed (may not have done)
				OnPropertyChanged("EntryValue");
				OnPropertyChanged("MatchCase");
				OnPropertyChanged("FindWholeWordOnly");
				OnPropertyChanged("MatchColor");
				OnPropertyChanged("IsDirty");
			}
		}

		/// <summary>
		/// Set by the indexer: every query resets it to true, and only a failing EntryValue check
		/// sets it false. A later query for another column therefore makes it true again.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return _isValid;
			}
		}

        /// <summary>
        /// Indexer required as part of implementing IDataErrorInfo interface.
        /// </summary>
        /// <param name="columnName">Name of the property to validate.</param>
        /// <returns>String error value if error is detected; null otherwise.</returns>
        public string this[string columnName]
        {
           	// Only the EntryValue column is checked, and every other column returns null. The
           	// blank or too-short message takes precedence over the uniqueness one, so a blank
           	// value that is also NotUnique gets the at-least-two-letters text.
           	get 
            {
            	_isValid = true;
                bool customError = false;
                if (columnName == "EntryValue")
                {
                    if (EmptyOrTooShort || NotUnique)
                    {
                        _isValid = false;
                        customError = true;

                    }
                }
            	// Raised on every query so that anything bound to IsValid sees the value just
            	// computed.
            	OnPropertyChanged("IsValid");

            	if (!customError)
	            	return null;
	            
        		if (!EmptyOrTooShort)
					return ResourceService.GetString("WatchListEntryValidationNotUnique");
        			
				return ResourceService.GetString("WatchListEntryValidationAtLeastTwoLetters");
	        }
        }

        public string Error
        {
            // Reports no object-level error; all validation is per column through the indexer.
            get { return null; }
        }
    }
}
