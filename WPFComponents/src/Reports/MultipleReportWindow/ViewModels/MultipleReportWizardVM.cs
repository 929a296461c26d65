using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Data;
using Data.Analytics;
using Data.Models;
using Logic.Services.Project;
using Logic.Services.Reports;
using ReportBase;
using ReportBase.ReportSet;
using Services.ReportsFolder;
using WPFComponents.Reports.MultipleReportWindow.Data;
using WPFComponents.Utils.MVVM;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    /// <summary>
    /// The report wizard: the general page (projects, formats, folder, name), a dataset page per
    /// chosen project, an options page per chosen format and the security page. Generate closes
    /// the window with ProcessReport true; GetResultReport then gives the reports to write, one
    /// per chosen format and project.
    /// </summary>
    public class MultipleReportWizardVM : BaseVM, IDisposable
    {
        /// <summary>
        /// Formats that carry no timeline: for them the timeline group is left out.
        /// </summary>
        private static readonly string[] NoTimeLineFormats = { "xml", "ufdr" };

        private readonly ReportService _reportService;
        private readonly List<ProjectReportData> _projects = new List<ProjectReportData>();
        private readonly List<ReportTypeInfo> _reportTypes = new List<ReportTypeInfo>();
        private MultipleReportWizardPageVM _currentPage;
        private bool _updateSettings;
        private ICommand _nextCommand;
        private ICommand _backCommand;
        private ICommand _generateCommand;
        private ICommand _cancelCommand;

        public MultipleReportWizardVM()
            : this(ServiceManager.Get<ReportService>(), ProjectService.LoadedProjects, ProjectService.ActiveOrFirst)
        {
        }

        /// <summary>
        /// The active project starts chosen (the only one, or the first, when none is active);
        /// the PDF format starts chosen, else the first format.
        /// </summary>
        public MultipleReportWizardVM(ReportService reportService, IEnumerable<ProjectState> projects, ProjectState activeProject)
        {
            _reportService = reportService;
            Pages = new ObservableCollection<MultipleReportWizardPageVM>();

            var projectList = (projects ?? Enumerable.Empty<ProjectState>()).ToList();
            if (activeProject == null || !projectList.Contains(activeProject))
                activeProject = projectList.FirstOrDefault();

            foreach (var project in projectList)
            {
                var data = new ProjectReportData(_reportService, project);
                data.Info.Active = project == activeProject;
                _projects.Add(data);
            }

            if (_reportService != null)
            {
                foreach (var attribute in _reportService.Items.Where(r => r.IsVisible).OrderBy(r => r.Name))
                {
                    _reportTypes.Add(new ReportTypeInfo(attribute));
                }
            }
            var defaultType = _reportTypes.FirstOrDefault(r => string.Equals(r.ReportAttribute.DirectoryName, "pdf", StringComparison.OrdinalIgnoreCase))
                              ?? _reportTypes.FirstOrDefault();
            if (defaultType != null)
                defaultType.Active = true;

            var reportName = activeProject != null ? SafeName(activeProject.Name) : "Report";
            GeneralPage = new ReportGeneralPageVM(_projects.Select(p => p.Info), _reportTypes,
                                                  new ReportsFolderConfiguration().DefaultReportFolder,
                                                  string.Format("{0} {1:yyyy-MM-dd HH.mm}", reportName, DateTime.Now));
            Pages.Add(GeneralPage);
            foreach (var project in _projects)
            {
                Pages.Add(project.Page);
            }
            foreach (var reportType in _reportTypes)
            {
                Pages.Add(new ReportOptionsPageVM(reportType));
            }
            SecurityPage = new SecurityPageVM();
            Pages.Add(SecurityPage);

            for (int i = 0; i < Pages.Count; i++)
            {
                Pages[i].PageIndex = i;
                Pages[i].PropertyChanged += OnPagePropertyChanged;
            }
            foreach (var reportType in _reportTypes)
            {
                reportType.PropertyChanged += OnReportTypeChanged;
            }
            UpdateFormatDependentState();

            CurrentPage = Pages.FirstOrDefault(p => p.IsStartPage && p.IsVisible && !p.NotSelectable);
        }

        /// <summary>
        /// Raised when the window should close: ProcessReport tells whether to write the reports.
        /// </summary>
        public event EventHandler<WindowResultArgs> RequestClose;

        public ObservableCollection<MultipleReportWizardPageVM> Pages { get; private set; }

        public ReportGeneralPageVM GeneralPage { get; private set; }

        public SecurityPageVM SecurityPage { get; private set; }

        public MultipleReportWizardPageVM CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value == _currentPage || (value != null && value.NotSelectable))
                    return;
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;
                _currentPage = value;
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;
                OnPropertyChanged("CurrentPage");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Whether changed format options are kept as the formats' defaults when generating.
        /// </summary>
        public bool UpdateSettings
        {
            get { return _updateSettings; }
            set
            {
                if (_updateSettings == value)
                    return;
                _updateSettings = value;
                OnPropertyChanged("UpdateSettings");
            }
        }

        /// <summary>
        /// Every shown page is valid.
        /// </summary>
        public bool CanGenerate
        {
            get { return Pages.Where(p => p.IsVisible && !p.NotSelectable).All(p => p.IsValid); }
        }

        public ICommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new ActionCommand(() => CurrentPage = Neighbour(1), () => Neighbour(1) != null)); }
        }

        public ICommand BackCommand
        {
            get { return _backCommand ?? (_backCommand = new ActionCommand(() => CurrentPage = Neighbour(-1), () => Neighbour(-1) != null)); }
        }

        public ICommand GenerateCommand
        {
            get { return _generateCommand ?? (_generateCommand = new ActionCommand(Generate, () => CanGenerate)); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new ActionCommand(() => OnRequestClose(false))); }
        }

        /// <summary>
        /// The shown, selectable page before (-1) or after (1) the current one, or null.
        /// </summary>
        private MultipleReportWizardPageVM Neighbour(int direction)
        {
            var shown = Pages.Where(p => p.IsVisible && !p.NotSelectable).ToList();
            var index = shown.IndexOf(_currentPage);
            if (index < 0)
                return shown.FirstOrDefault();
            var next = index + direction;
            return next >= 0 && next < shown.Count ? shown[next] : null;
        }

        private void Generate()
        {
            if (!CanGenerate)
                return;
            if (UpdateSettings)
            {
                foreach (var page in Pages.Where(p => p.IsVisible && p.IsDirty))
                {
                    page.SavePage();
                }
            }
            OnRequestClose(true);
        }

        private void OnRequestClose(bool processReport)
        {
            var handler = RequestClose;
            if (handler != null)
                handler(this, new WindowResultArgs(processReport));
        }

        /// <summary>
        /// The reports chosen, under the general page's target folder; null when nothing can be
        /// written. With one project each format writes the report of that project; with several,
        /// a report per project and format, the file named after the project.
        /// </summary>
        public MultipleReport GetResultReport()
        {
            var targetPath = GeneralPage.TargetPath;
            var projects = _projects.Where(p => p.Info.Active).ToList();
            var reportTypes = _reportTypes.Where(r => r.Active).ToList();
            if (targetPath == null || projects.Count == 0 || reportTypes.Count == 0)
                return null;

            var reports = new List<Report>();
            foreach (var reportType in reportTypes)
            {
                for (int i = 0; i < projects.Count; i++)
                {
                    // The wizard's own instance carries the options the user set; the other
                    // projects get fresh instances with the same values.
                    var report = i == 0 ? reportType.ReportInstance : CreateCopy(reportType);
                    var project = projects[i];
                    report.Set = project.CreateSet(IncludesTimeLine(reportType));
                    report.FileName = projects.Count > 1 ? SafeName(project.State.Name) : SafeName(GeneralPage.ReportName.Trim());
                    report.Password = AppliesPassword(reportType) ? SecurityPage.Password : null;
                    report.AdditionalFields = _reportService.GetCaseInformationFields(project.State);
                    reports.Add(report);
                }
            }
            return new MultipleReport(reports, targetPath);
        }

        private Report CreateCopy(ReportTypeInfo reportType)
        {
            var report = _reportService.GetReport(reportType.ReportAttribute);
            report.ReportInfo = reportType.ReportAttribute;
            foreach (var option in reportType.ReportInstance)
            {
                var copy = report.FirstOrDefault(o => string.IsNullOrEmpty(option.DbKey) ? o.Name == option.Name : o.DbKey == option.DbKey);
                if (copy != null)
                    copy.Value = option.Value;
            }
            return report;
        }

        private bool AppliesPassword(ReportTypeInfo reportType)
        {
            if (string.IsNullOrEmpty(SecurityPage.Password) || !SecurityPage.IsConfirmed)
                return false;
            switch ((reportType.ReportAttribute.DirectoryName ?? string.Empty).ToLowerInvariant())
            {
                case "docx":
                case "doc":
                case "word":
                    return SecurityPage.ApplyToWord;
                case "excel":
                case "xls":
                case "xlsx":
                    return SecurityPage.ApplyToExcel;
                case "pdf":
                    return SecurityPage.ApplyToPdf;
                default:
                    return false;
            }
        }

        private static bool IncludesTimeLine(ReportTypeInfo reportType)
        {
            return !NoTimeLineFormats.Contains((reportType.ReportAttribute.DirectoryName ?? string.Empty).ToLowerInvariant());
        }

        private static string SafeName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return "Report";
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
        }

        private void OnReportTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
                UpdateFormatDependentState();
        }

        /// <summary>
        /// With only timeline-less formats chosen the timeline group cannot be chosen; the reader
        /// can be put beside a report only for the formats opened with it.
        /// </summary>
        private void UpdateFormatDependentState()
        {
            var active = _reportTypes.Where(r => r.Active).ToList();
            bool noTimeLine = active.Count > 0 && active.All(r => !IncludesTimeLine(r));
            bool canIncludeReader = active.Any(r => string.Equals(r.ReportAttribute.DirectoryName, "ufdr", StringComparison.OrdinalIgnoreCase));
            foreach (var project in _projects)
            {
                project.Info.DisableTimelineGroupSelection = noTimeLine;
                project.Info.CanIncludeUfedReader = canIncludeReader;
                foreach (var group in project.Info.DataStoreInfo.ExtractionGroups.Where(g => g.CanBeDisabled))
                {
                    group.IsEnabled = !noTimeLine;
                }
            }
        }

        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValid" || e.PropertyName == "IsVisible")
            {
                OnPropertyChanged("CanGenerate");
                CommandManager.InvalidateRequerySuggested();
            }
            if (e.PropertyName == "IsVisible" && _currentPage == sender && !_currentPage.IsVisible)
            {
                CurrentPage = GeneralPage;
            }
        }

        public void Dispose()
        {
            foreach (var reportType in _reportTypes)
            {
                reportType.PropertyChanged -= OnReportTypeChanged;
            }
            foreach (var page in Pages)
            {
                page.PropertyChanged -= OnPagePropertyChanged;
                page.Dispose();
            }
        }

        /// <summary>
        /// Tells the window how it was closed.
        /// </summary>
        public class WindowResultArgs : EventArgs
        {
            public WindowResultArgs(bool processReport)
            {
                ProcessReport = processReport;
            }

            /// <summary>
            /// True when the reports are to be written.
            /// </summary>
            public bool ProcessReport { get; private set; }
        }

        /// <summary>
        /// One project's report groups (from the report service) and the wizard rows for them.
        /// </summary>
        private class ProjectReportData
        {
            private readonly List<ISetGroup> _groups;
            private readonly Dictionary<SetGroupInfo, ISetGroup> _groupsByInfo = new Dictionary<SetGroupInfo, ISetGroup>();
            private readonly ISetGroup _entityBookmarksGroup;
            private readonly EntityBookmarksGroupInfo _entityBookmarksInfo;

            public ProjectReportData(ReportService reportService, ProjectState project)
            {
                State = project;
                _groups = reportService != null ? reportService.GetReportSet(project).Groups.ToList() : new List<ISetGroup>();

                if (reportService != null && project.EntityBookmarks != null && project.EntityBookmarks.Any())
                    _entityBookmarksGroup = reportService.GenerateEntityBookmarksGroups(project);

                // The rows count the bookmarks that the report is given.
                var bookmarkedIds = new HashSet<Guid>(
                    (_entityBookmarksGroup != null ? _entityBookmarksGroup.Items.Cast<EntityBookmark>() : Enumerable.Empty<EntityBookmark>())
                        .Where(b => b.Entity != null)
                        .Select(b => b.Entity.Id));

                var dataStore = new DataStoreInfo
                {
                    ProjectId = project.Guid,
                    ExtractionGroups = new ObservableCollection<SetGroupInfo>(),
                    ExaminerGroups = new ObservableCollection<SetGroupInfo>(),
                    AnalyticsGroups = new ObservableCollection<SetGroupInfo>(),
                    Active = true
                };
                foreach (var group in _groups)
                {
                    var info = CreateInfo(group, bookmarkedIds);
                    _groupsByInfo[info] = group;
                    if (typeof(IAnalyticsType).IsAssignableFrom(group.Type))
                        dataStore.AnalyticsGroups.Add(info);
                    else
                        dataStore.ExtractionGroups.Add(info);
                }

                if (reportService != null)
                {
                    foreach (var evidence in reportService.GenerateManualEvidenceGroups(project))
                    {
                        var info = new ManualEvidenceGroupInfo(evidence.EvidenceType, evidence.ModelType)
                        {
                            Id = Guid.NewGuid(),
                            Name = evidence.Name,
                            EntityType = evidence.Type,
                            Count = evidence.Count,
                            Total = evidence.Total,
                            Active = evidence.Active
                        };
                        _groups.Add(evidence);
                        _groupsByInfo[info] = evidence;
                        dataStore.ExaminerGroups.Add(info);
                    }
                }

                if (_entityBookmarksGroup != null)
                {
                    _entityBookmarksInfo = new EntityBookmarksGroupInfo(dataStore) { Id = Guid.NewGuid() };
                    dataStore.ExaminerGroups.Add(_entityBookmarksInfo);
                }

                Info = new ProjectStateInfo
                {
                    Guid = project.Guid,
                    Name = project.Name,
                    DataStoreInfo = dataStore
                };
                Page = new ReportDatasetPageVM(Info, false, false, false, false);
            }

            public ProjectState State { get; private set; }

            public ProjectStateInfo Info { get; private set; }

            public ReportDatasetPageVM Page { get; private set; }

            /// <summary>
            /// A report's set: the groups ticked on the dataset page (the timeline only when the
            /// format has one), the bookmarks when ticked, and the page's options.
            /// </summary>
            public Set CreateSet(bool includeTimeLine)
            {
                var chosen = new List<ISetGroup>();
                foreach (var pair in _groupsByInfo)
                {
                    bool active = pair.Key.Active && pair.Key.IsEnabled && (includeTimeLine || !(pair.Key is TimeLineGroupInfo));
                    pair.Value.Active = active;
                }
                chosen.AddRange(_groups);
                if (_entityBookmarksGroup != null)
                {
                    _entityBookmarksGroup.Active = _entityBookmarksInfo.Active;
                    chosen.Add(_entityBookmarksGroup);
                }
                return new Set(State, chosen)
                {
                    CalculateMd5 = Page.CalculateMd5,
                    CalculateSha256 = Page.CalculateSha256,
                    IncludeTranslations = Page.IncludeTranslations,
                    IncludeUfedReader = Page.IncludeUfedReader && Page.ShowIncludeUfedReader
                };
            }

            private static SetGroupInfo CreateInfo(ISetGroup group, HashSet<Guid> bookmarkedIds)
            {
                SetGroupInfo info;
                var tagged = group as TaggedNodeGroup;
                if (group.Type == typeof(TimeLineModel))
                    info = new TimeLineGroupInfo { CanBeDisabled = true };
                else if (tagged != null && !tagged.IsCarved)
                    info = new DataFilesGroupInfo { Tag = tagged.Tag };
                else
                    info = new SetGroupInfo();

                info.Id = Guid.NewGuid();
                info.Name = group.Name;
                info.EntityType = group.Type;
                info.Count = group.Count;
                info.Total = group.Total;
                info.Active = group.Active;
                info.HasTimeLineModels = info is TimeLineGroupInfo
                                         || typeof(TimeLineModel).IsAssignableFrom(group.Type)
                                         || typeof(ISupportTimeLine).IsAssignableFrom(group.Type);
                info.BookmarksCount = bookmarkedIds.Count == 0 ? 0 : group.Items.Cast<object>().Count(item => IsBookmarked(item, bookmarkedIds));
                return info;
            }

            private static bool IsBookmarked(object item, HashSet<Guid> bookmarkedIds)
            {
                var infected = item as InfectedExportedNode;
                if (infected != null)
                    return infected.InfectedNode != null && bookmarkedIds.Contains(infected.InfectedNode.Id);
                var exported = item as ExportedNode;
                if (exported != null)
                    return exported.Node != null && bookmarkedIds.Contains(exported.Node.Id);
                var identifiable = item as global::Services.IIdentifiable;
                return identifiable != null && bookmarkedIds.Contains(identifiable.Id);
            }
        }
    }
}
