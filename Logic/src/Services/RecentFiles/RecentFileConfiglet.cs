/*
 * Stores one recently opened file as a configuration entry: name, path, loader Guid, last-open
 * time, device and chain identifiers, and case metadata. Every setter except DeviceFullName raises
 * PropertyChanged with the property's name. DeviceFullName is filled lazily from the chain
 * repository using DeviceName, and ShortPath is computed from Path on each read.
 */
using System;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Services.Configuration;
using Services.Helpers;

namespace Logic.Services.RecentFiles
{
    public class RecentFileConfiglet : Configlet
    {
        #region Fields

        private string _name;
        private string _path;
        private Guid _loaderGuid;        
        private DateTime _lastOpenTime;
        private string _deviceFullName;
        private string _deviceName;
        private Guid _usedChain;

        private string _caseNumber;
        private string _caseName;
        private string _evidenceNumber;
        private string _notes;

        #endregion

        #region Properties

        [PropertySettings]
        public string Name
        {
            get { return _name; }
            set 
            { 
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [PropertySettings]
        public string Path
        {
            get { return _path; }
            set 
            { 
                _path = value;
                OnPropertyChanged("Path");
            }
        }

        [PropertySettings]
        public Guid LoaderGuid
        {
            get { return _loaderGuid; }
            set
            {
                _loaderGuid = value;
                OnPropertyChanged("LoaderGuid");
            }
        }

        [PropertySettings]
        public DateTime LastOpenTime
        {
            get { return _lastOpenTime; }
            set 
            { 
                _lastOpenTime = value;
                OnPropertyChanged("LastOpenTime");
            }
        }

        /// <summary>
        /// Computed on every read from Path with an 80-character limit, so it is never stored.
        /// </summary>
        public string ShortPath
        {
            get
            {
                return PathHelper.GetTruncatedPath(Path, 80);
            }
        }

        [PropertySettings]
        public string DeviceFullName
        {
            // A stored non-empty value is returned as is. Otherwise the device is looked up by
            // DeviceName and its full name is cached. An unknown device caches string.Empty, and
            // because IsNullOrEmpty treats that as missing, the lookup repeats on every read.
            get
            {
                if (!String.IsNullOrEmpty(_deviceFullName))
                {
                    return _deviceFullName;
                }

                var deviceDefinition = ServiceManager.Get<ChainRepositoryService>().GetDeviceByName(DeviceName);

                return _deviceFullName = deviceDefinition != null
                    ? deviceDefinition.GetDeviceFullName()
                    : string.Empty;
            }
            set
            {
                // Only stores the value. Unlike the other setters it raises no PropertyChanged.
                _deviceFullName = value;
            }
        }

        [PropertySettings]
        public string DeviceName
        {
            get { return _deviceName; }
            set 
            { 
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        [PropertySettings]
        public Guid UsedChain
        {
            get { return _usedChain; }
            set 
            { 
                _usedChain = value;
                OnPropertyChanged("UsedChain");
            }
        }

        [PropertySettings]
        public string CaseNumber
        {
            get { return _caseNumber; }
            set 
            {
                _caseNumber = value;
                OnPropertyChanged("CaseNumber");
            }
        }

        [PropertySettings]
        public string CaseName
        {
            get { return _caseName; }
            set 
            {                 
                _caseName = value;
                OnPropertyChanged("CaseName");
            }
        }

        [PropertySettings]
        public string EvidenceNumber
        {
            get { return _evidenceNumber; }
            set 
            { 
                _evidenceNumber = value;
                OnPropertyChanged("EvidenceNumber");
            }
        }

        [PropertySettings]
        public string Notes
        {
            get { return _notes; }
            set 
            { 
                _notes = value;
                OnPropertyChanged("Notes");
            }
        }


        #endregion
    }
}
