/*
 * Holds one project's id, its extraction, examiner and analytics group lists, and an Active flag
 * that notifies only on a real change.
 */
using System;
using System.Collections.ObjectModel;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class DataStoreInfo : BaseVM
    {
        #region Constructors

        public DataStoreInfo()
        {
        }

        #endregion

        #region Properties

        public Guid ProjectId { get; set; }

        /// <summary>
        /// None of the three lists is created by the constructor, so they stay null until assigned;
        /// EntityBookmarksGroupInfo reads ExtractionGroups.
        /// </summary>
        public ObservableCollection<SetGroupInfo> ExtractionGroups { get; set; }

        public ObservableCollection<SetGroupInfo> ExaminerGroups { get; set; }

        public ObservableCollection<SetGroupInfo> AnalyticsGroups { get; set; }

        private bool _active;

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

        #endregion
    }
}
