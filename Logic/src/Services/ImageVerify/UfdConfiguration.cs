/*
 * Provides a progress event payload holding a total and a current count, plus a configuration
 * section named "Ufd" with one flag that raises a property-change notification only when its value
 * actually changes.
 */
using System;
using Services.Configuration;
namespace Logic.Services.ImageVerify
{
    public class UfdHashVerifierEventArgs : EventArgs
    {
        public UfdHashVerifierEventArgs(int total, int current)
        {
            Total = total;
            Current = current;
        }
        public int Total { get; private set; }
        public int Current { get; private set; }
    }

    [ConfigurationSection("Ufd")]
	public class UfdConfiguration : ConfigurationSection
	{
	    private bool _automaticallyVerifyImagesHashes;
	    [PropertySettings(false)]
        public bool AutomaticallyVerifyImagesHashes { 
            get { return _automaticallyVerifyImagesHashes; }
	        set
	        {
	            // Skipping equal assignments keeps listeners from being notified on no-op sets.
	            if (_automaticallyVerifyImagesHashes != value)
	            {
	                _automaticallyVerifyImagesHashes = value;
	                OnPropertyChanged();
	            }
	        }
	    }
	}
}
