/*
 * Lets the user choose which extraction and analytics groups of one project go into a report, and
 * set the hash, translation and UfedReader options. The constructor stores the incoming option
 * values twice, as fixed originals and as editable current values, then assigns ProjectInfo, whose
 * setter hooks collection changes to re-raise IsValid and hooks each extraction group for the
 * infected-export prompt and the bookmark recount. The constructor then adds a second handler to
 * extraction and analytics groups that re-raises SelectAll and IsValid. SelectAll sets groups in
 * bulk with SuppressNotification raised, so the entity bookmarks count is recalculated once
 * instead of per group. Dispose detaches every handler attached here.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Common.Resources;
using ReportBase;
using WPFComponents.Reports.MultipleReportWindow.Data;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    public class ReportDatasetPageVM : MultipleReportWizardPageVM
    {
        #region fields

        private ProjectStateInfo _projectInfo;
        
        private bool _calculateSha256;
        private bool _calculateMd5;
        private bool _includeTranslations;
        private bool _includeUfedReader;
        private bool _showIncludeUfedReader;
        /// <summary>
        /// Cached tri-state value; the SelectAll getter recomputes it from the groups on every
        /// read, so it never goes stale.
        /// </summary>
        private bool? _selectAll;
        private bool _expandExtraction;

        /// <summary>
        /// Values before any changes were made during this report session.
        /// </summary>
        private readonly bool _originalCalculateSha256;
        private readonly bool _originalCalculateMd5;
        private readonly bool _originalIncludeTranslations;
        private readonly bool _originalIncludeUfedReader;

        /// <summary>
        /// Read by FilterEntry; null or empty means every group passes.
        /// </summary>
        private string _searchFilter;

        #endregion

        #region properties

        public ProjectStateInfo ProjectInfo
        {
            get
            {
                return _projectInfo;
            }
            set
            {
                // Compared by reference, so assigning the same instance again cannot attach the
                // handlers twice; value must not be null, because it is dereferenced right after
                // being stored.
                if (_projectInfo == value)
                    return;
                _projectInfo = value;

                // Adding or removing groups can change whether any active group remains, so the
                // collection events re-raise IsValid.
                _projectInfo.DataStoreInfo.ExtractionGroups.CollectionChanged += RefreshValidation;
                _projectInfo.DataStoreInfo.ExaminerGroups.CollectionChanged += RefreshValidation;
                _projectInfo.DataStoreInfo.AnalyticsGroups.CollectionChanged += RefreshValidation;
                // Only extraction groups get this handler, so toggling an analytics group neither
                // prompts nor recounts bookmarks unless SelectAll does it.
                foreach (var g in _projectInfo.DataStoreInfo.ExtractionGroups)
                {
                    g.PropertyChanged += OnGroupActiveChanged;
                }
                
                OnPropertyChanged("ProjectInfo");
                OnPropertyChanged("DisplayName");
            }
        }

        private void RefreshValidation(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("IsValid");
        }

        public bool? SelectAll
        {
            get
            {

                // Example: with 3 extraction and 2 analytics groups, 5 active gives true, 2 active
                // gives null (the indeterminate state) and 0 active gives false; with no groups at
                // all the result is false.
                int activeCount = ExtractionGroups.Count(g => g.Active) + AnalyticsGroups.Count(g => g.Active);
                if (activeCount > 0)
                    _selectAll = activeCount == ExtractionGroups.Count() + AnalyticsGroups.Count() ? true : (bool?)null;
                else
                    _selectAll = false;
                return _selectAll;
            }
            set
            {
                // A null from a three-state checkbox is ignored, so the indeterminate state never
                // writes to the groups.
                if (!value.HasValue)
                    return;
                _selectAll = value;

                // Each Active change below fires OnGroupActiveChanged; the flag stops it from
                // recounting bookmarks once per group, but the infected-files prompt is still
                // shown for each such group being activated.
                SuppressNotification = true;
                foreach (var g in ExtractionGroups)
                {
                    g.Active = _selectAll.Value;
                }
                foreach (var g in AnalyticsGroups)
                {
                    g.Active = _selectAll.Value;
                }

                // Raised once after the loops; OnExtractionActiveChanged has already raised it for
                // each changed group.
                OnPropertyChanged("SelectAll");

                SuppressNotification = false;
                // Single recount that replaces the per-group recounts suppressed above.
                RecalculateEntityBookmarksCount();
            }
        }

        public bool ExpandExtractionSection
        {
            get
            {
                return _expandExtraction;
            }
            set
            {
                if (value == _expandExtraction)
                    return;
                _expandExtraction = value;
                OnPropertyChanged("ExpandExtractionSection");
            }
        }

        /// <summary>
        /// These three properties read ProjectInfo without a null check, so they throw once Dispose
        /// has cleared it.
        /// </summary>
        public IEnumerable<SetGroupInfo> ExtractionGroups
        {
            get { return ProjectInfo.DataStoreInfo.ExtractionGroups; }
        }

        public IEnumerable<SetGroupInfo> ExaminerGroups
        {
            get { return ProjectInfo.DataStoreInfo.ExaminerGroups; }
        }

        public IEnumerable<SetGroupInfo> AnalyticsGroups
        {
            get { return ProjectInfo.DataStoreInfo.AnalyticsGroups; }
        }

        public bool CalculateSha256
        {
            get
            {
                return _calculateSha256;
            }
            set
            {
                if (_calculateSha256 == value)
                    return;
                _calculateSha256 = value;
                OnPropertyChanged("CalculateSha256");
            }
        }

        public bool CalculateMd5
        {
            get
            {
                return _calculateMd5;
            }
            set
            {
                if (_calculateMd5 == value)
                    return;
                _calculateMd5 = value;
                OnPropertyChanged("CalculateMd5");
            }
        }

        public bool IncludeTranslations
        {
            get
            {
                return _includeTranslations;
            }
            set
            {
                if (_includeTranslations == value)
                    return;
                _includeTranslations = value;
                OnPropertyChanged("IncludeTranslations");
            }
        }

        public bool IncludeUfedReader
        {
            get
            {
                return _includeUfedReader;
            }
            set
            {
                if (_includeUfedReader == value)
                    return;
                _includeUfedReader = value;
                OnPropertyChanged("IncludeUfedReader");
            }
        }

        public bool ShowIncludeUfedReader
        {
            get
            {
                return _showIncludeUfedReader;
            }
            set
            {
                if (_showIncludeUfedReader == value)
                    return;
                _showIncludeUfedReader = value;
                OnPropertyChanged("ShowIncludeUfedReader");
            }
        }

        /// <summary>
        /// In the code shown, it is true only while the SelectAll setter is changing groups.
        /// </summary>
        public bool SuppressNotification { get; set; }

        public string SearchFilter
        {
            get { return _searchFilter; }
            // No equality check and no change notification: every assignment refreshes the view,
            // even with the same text.
            set
            {
                _searchFilter = value;
                RefreshGroups();
            }
        }
        #endregion

        private void RefreshGroups()
        {
            // Any exception from the refresh is discarded, so the view keeps its previous
            // filtering.
            try
            {
                // This is the same default view whose Filter the constructor set to FilterEntry,
                // so Refresh reapplies the current search text.
                CollectionViewSource.GetDefaultView(ExtractionGroups).Refresh();
            }
            catch
            {
            }
        }

        #region handlers
        private void OnGroupActiveChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
            {
                var theGroup = sender as SetGroupInfo;

                // Only groups whose entity type is InfectedExportedNode ask for confirmation, and
                // only when being switched on.
                if (theGroup != null && (theGroup.EntityType == typeof(InfectedExportedNode)))
                {
                    if (theGroup.Active)
                    {
                        // No is the default button; answering No sets Active back to false, which
                        // re-enters this handler with Active false, so no second prompt appears.
                        if (MessageBox.Show(ResourceService.GetString("ReportDataSetPageInfectedFilesWarning"), ResourceService.GetString("GlobalWarning"), MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
                            theGroup.Active = false;
                    }
                }
                // Skipped while SelectAll is updating groups in bulk; that setter recounts once at
                // the end.
                if (!SuppressNotification)
                {
                    RecalculateEntityBookmarksCount();
                }
            }
        }

        private void RecalculateEntityBookmarksCount()
        {
            // Takes the first examiner group of type EntityBookmarksGroupInfo; if none exists,
            // nothing is recalculated.
            var entityBookmarksGroup = _projectInfo.DataStoreInfo.ExaminerGroups.FirstOrDefault(g => g is EntityBookmarksGroupInfo);
            if (entityBookmarksGroup != null)
                ((EntityBookmarksGroupInfo)entityBookmarksGroup).CalculateCount(_projectInfo.DataStoreInfo);
        }

        #endregion

        private bool FilterEntry(object obj)
        {
            // Items that are not SetGroupInfo are hidden from the view.
            var info = obj as SetGroupInfo;
            if (info == null)
                return false;
            // Substring match anywhere in the name, ignoring case: the filter "call" keeps "Calls"
            // and "Recall".
            return string.IsNullOrEmpty(_searchFilter)
                || info.Name.IndexOf(_searchFilter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        #region constuctors
        public ReportDatasetPageVM(ProjectStateInfo projectInfo, bool calculateSha256, bool calculateMd5, bool includeTranslations, bool includeUfedReader)
        {
            _expandExtraction = true;
            _originalCalculateSha256 = calculateSha256;
            _originalCalculateMd5 = calculateMd5;
            _originalIncludeTranslations = includeTranslations;
            _originalIncludeUfedReader = includeUfedReader;
            _calculateSha256 = calculateSha256;
            _calculateMd5 = calculateMd5;
            _includeTranslations = includeTranslations;
            _includeUfedReader = includeUfedReader;
            // Assigned through the property so its setter attaches the collection and group
            // handlers; the lines below depend on _projectInfo being set here.
            ProjectInfo = projectInfo;
            ProjectInfo.PropertyChanged += OnProjectInfoChanged;
            // Written to the field directly, so no change notification is raised during
            // construction.
            _showIncludeUfedReader = _projectInfo.CanIncludeUfedReader;

            // Extraction groups now carry two handlers: OnGroupActiveChanged from the ProjectInfo
            // setter and this one.
            foreach (var g in _projectInfo.DataStoreInfo.ExtractionGroups)
            {
                g.PropertyChanged += OnExtractionActiveChanged;
            }

            foreach (var g in _projectInfo.DataStoreInfo.AnalyticsGroups)
            {
                g.PropertyChanged += OnExtractionActiveChanged;
            }
            // WPF shares one default view per collection, so this filter affects every control
            // bound to ExtractionGroups.
            CollectionViewSource.GetDefaultView(ExtractionGroups).Filter = FilterEntry;
        }

        /// <summary>
        /// Each Active toggle can move SelectAll between true, null and false and can change
        /// validity, so both are re-raised.
        /// </summary>
        private void OnExtractionActiveChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
            {
                OnPropertyChanged("SelectAll");
                OnPropertyChanged("IsValid");
            }
        }
        #endregion

        #region handlers
        /// <summary>
        /// Any project property change refreshes ShowIncludeUfedReader; only Active affects
        /// IsVisible, which reads ProjectInfo.Active.
        /// </summary>
        private void OnProjectInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
            {
                OnPropertyChanged("IsVisible");
            }
            ShowIncludeUfedReader = _projectInfo.CanIncludeUfedReader;
        }
        #endregion
        
        public override void Dispose()
        {
            // Once _projectInfo has been cleared below, later Dispose calls do nothing.
            if (_projectInfo != null)
            {
                _projectInfo.DataStoreInfo.ExtractionGroups.CollectionChanged -= RefreshValidation;
                _projectInfo.DataStoreInfo.ExaminerGroups.CollectionChanged -= RefreshValidation;
                _projectInfo.DataStoreInfo.AnalyticsGroups.CollectionChanged -= RefreshValidation;
                // Both group handlers come off extraction groups, which received both; analytics
                // groups received only OnExtractionActiveChanged.
                foreach (var g in _projectInfo.DataStoreInfo.ExtractionGroups)
                {
                    g.PropertyChanged -= OnGroupActiveChanged;
                    g.PropertyChanged -= OnExtractionActiveChanged;
                }

                foreach (var g in ProjectInfo.DataStoreInfo.AnalyticsGroups)
                {
                    g.PropertyChanged -= OnExtractionActiveChanged;
                }

                _projectInfo.PropertyChanged -= OnProjectInfoChanged;
            }
            _projectInfo = null;
        }

        public override bool IsStartPage
        {
            get { return true; }
        }

        public override bool IsVisible
        {
            get { return (ProjectInfo.Active); }
        }

        /// <summary>
        /// Only the four option flags count; group selection and the search filter never make the
        /// page dirty. Turning MD5 on and then off again leaves it clean.
        /// </summary>
        internal override bool IsDirty
        {
            get
            {
                return _originalCalculateMd5 != _calculateMd5
                    || _originalCalculateSha256 != _calculateSha256
                    || _originalIncludeTranslations != _includeTranslations
					|| _originalIncludeUfedReader != _includeUfedReader;
            }
        }

        public override string PageCategoryName
        {
            get { return ResourceService.GetString("WPFComponentsReportsReportWindowDataset"); }
        }

        public override string PageName
        {
            // Each dataset page is named after its project.
            get { return ProjectInfo.Name; }
        }

        public override bool IsValid
        {
            get
            {
                // These checks make IsValid return false after Dispose instead of throwing.
                if (ProjectInfo == null) return false;
                if (ProjectInfo.DataStoreInfo == null) return false;
                //At least 1 input paths should be checked
                return ProjectInfo.DisableTimelineGroupSelection ? ProjectInfo.DataStoreInfo.ExtractionGroups.Any(g => g.Active && !g.CanBeDisabled) : 
                    ProjectInfo.DataStoreInfo.ExtractionGroups.Any(g => g.Active) || 
                    ProjectInfo.DataStoreInfo.AnalyticsGroups.Any(g => g.Active);
            }
        }
    }
}
