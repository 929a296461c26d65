/*
 * Base entry for a selectable group in the report window. Active and IsEnabled notify bindings on
 * change, and IsEnabled starts true; the other properties are plain and raise no notification.
 */
using System;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class SetGroupInfo : BaseVM
    {
        private bool _active;
        private bool _isEnabled = true;
        public string Name { get; set; }

        public int Count { get; set; }

        public int Total { get; set; }

        public Type EntityType { get; set; }

        public Guid Id { get; set; }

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

        public bool CanBeDisabled { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;

                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// EntityBookmarksGroupInfo adds its BookmarksCount to this group's, and HasTimeLineModels
        /// decides which of that class's two sums the group joins.
        /// </summary>
        public SetGroupInfo InnerGroupInfo { get; set; }

        public bool HasTimeLineModels { get; set; }

        public int BookmarksCount { get; set; }

        /// <summary>
        /// Returns the entity type's short name, or empty when no type is set; DataFilesGroupInfo
        /// overrides it.
        /// </summary>
        public virtual string GetEntityName()
        {
            return EntityType != null ? EntityType.Name : string.Empty;
        }
    }
}
