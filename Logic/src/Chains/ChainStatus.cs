/*
 * Holds the observable result of one chain run: start time, duration, success flag and any
 * exception. Each raises PropertyChanged with a constant property name when set. The chain name is
 * not stored here but is read from and written to the assigned ChainDef, so ChainDef must be set
 * before ChainName is used.
 */
using System;
using System.ComponentModel;
using Zalvetor.Physical.Chains.Domain;
using Data;

namespace Logic.Chains
{
    public class ChainStatus : IChainStatus, INotifyPropertyChanged
    {
        /// <summary>
        /// These constants must match the property names exactly, because listeners match on the
        /// string passed with the event.
        /// </summary>
        private const string CHAINNAME = "ChainName";
        private const string DURATION = "Duration";
        private const string STARTTIME = "StartTime";
        private const string ISSUCCESSFUL = "IsSuccessful";
        private const string EXCEPTION = "Exception";

        private long _duration;
        private DateTime _startTime;
        private bool _isSuccessful;
        private Exception _exception;

        /// <summary>
        /// Replacing ChainDef raises no PropertyChanged, even though ChainName reads through it.
        /// </summary>
        public ChainDefinition ChainDef
        {
            get; set;
        }

        public String ChainName
        {
            get
            {
                return ChainDef.Name;
            }
            set
            {
                // Renames the definition object itself, so any other holder of the same
                // ChainDefinition sees the new name.
                ChainDef.Name = value;
                OnPropertyChanged(CHAINNAME);
            }
        }

        public Int64 Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
                OnPropertyChanged(DURATION);
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
                OnPropertyChanged(STARTTIME);
            }
        }

        public Boolean IsSuccessful
        {
            get
            {
                return _isSuccessful;
            }
            set
            {
                _isSuccessful = value;
                OnPropertyChanged(ISSUCCESSFUL);
            }
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
            set
            {
                _exception = value;
                OnPropertyChanged(EXCEPTION);
            }
        }

        /// <summary>
        /// Setters call this on every assignment, even when the value is unchanged.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
