/*
 * Event data for a filter change, carrying the selected statuses and a deleted flag; both are
 * fixed once the object is constructed.
 */
using System;

namespace WPFComponents.Utils
{
    public class FilterStatusEventArgs : EventArgs
    {
        public FilterStatusEventArgs(FilterSelectedStatuses seletedStatus, bool deleted)
        {
            SelectedStatus = seletedStatus;
            Deleted = deleted;
        }

        public FilterSelectedStatuses SelectedStatus { get; private set; }

        public bool Deleted { get; private set; }
    }
}
