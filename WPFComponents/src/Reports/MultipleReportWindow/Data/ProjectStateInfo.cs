/*
 * One project in the report window: its Guid, name and DataStoreInfo as plain properties, plus
 * three flags for whether it is selected, whether timeline-group selection is disabled and whether
 * the UFED reader can be included. Each flag raises PropertyChanged with its own name only when
 * the value actually changes, so repeated writes of the same value do not refresh bindings.
 */
using System;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class ProjectStateInfo : BaseVM
    {
        private bool _active;
        private bool _disableTimelineGroupSelection;
        private bool _canIncludeUfedReader;

        public Guid Guid { get; set; }

        public DataStoreInfo DataStoreInfo { get; set; }

        public string Name { get; set; }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                    return;

                _active = value;
                OnPropertyChanged("Active");
            }
        }

        public bool DisableTimelineGroupSelection
        {
            get { return _disableTimelineGroupSelection; }
            set
            {
                if (value == _disableTimelineGroupSelection)
                    return;

                _disableTimelineGroupSelection = value;
                OnPropertyChanged("DisableTimelineGroupSelection");
            }
        }

	    public bool CanIncludeUfedReader
	    {
			get { return _canIncludeUfedReader; }
		    set
		    {
			    if (value != _canIncludeUfedReader)
			    {
					_canIncludeUfedReader = value;
					OnPropertyChanged("CanIncludeUfedReader");
			    }
		    }
	    }
	}
}
