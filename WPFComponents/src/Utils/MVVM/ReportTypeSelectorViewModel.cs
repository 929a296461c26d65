/*
 * Drives a report-type picker that lists the visible report descriptors from ReportService, sorted
 * by name. Selecting one fetches its Report and derives format flags from the report's directory
 * name. The flags and SelectedReport notify only when their values change, while Selected notifies
 * on every assignment. The constructor picks the entry whose report type is named pdfreport,
 * matched without regard to case, or else the first entry.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Logic.Services.Reports;
using ReportBase;
using System.Collections.ObjectModel;

namespace WPFComponents.Utils.MVVM
{
    public class ReportTypeSelectorViewModel : INotifyPropertyChanged
    {
        private const string SELECTED = "Selected";
        public const string SELECTEDREPORT = "SelectedReport";

        public ObservableCollection<ReportInfoAttribute> ReportInfos { get; private set; }

        private ReportInfoAttribute _reportInfoAttribute;
        public ReportInfoAttribute Selected
        {
            get { return _reportInfoAttribute; }
            set
            {
                // A null selection keeps the previous SelectedReport, and the flags are then
                // recomputed from that report.
                _reportInfoAttribute = value;
                OnPropertyChanged(SELECTED);
                if (_reportInfoAttribute != null)
                    SelectedReport = _reportService.GetReport(_reportInfoAttribute);

                if (SelectedReport != null)
                {
                    // Example: "ufdr" makes IsXmlReport true and the other three flags false,
                    // while "docx" sets both CanProtect and IsWordReport.
                    IsHtmlReport = SelectedReport.ReportInfo.DirectoryName == "html";
                    IsXmlReport = SelectedReport.ReportInfo.DirectoryName == "xml" || SelectedReport.ReportInfo.DirectoryName == "ufdr";
                    CanProtect = SelectedReport.ReportInfo.DirectoryName == "pdf" || SelectedReport.ReportInfo.DirectoryName == "excel" || SelectedReport.ReportInfo.DirectoryName == "docx";
                    IsWordReport = SelectedReport.ReportInfo.DirectoryName == "docx";
                }
                // Raised on every assignment, because its value is read from SelectedReport, which
                // may have just changed.
                OnPropertyChanged("TimeLineDisabled");
            }
        }

        public bool TimeLineDisabled
        {
            get { 
                // Covers the same directory names as IsXmlReport, but reads them straight from
                // SelectedReport.
                return SelectedReport.ReportInfo.DirectoryName == "ufdr" || SelectedReport.ReportInfo.DirectoryName == "xml"; 
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the service is ready when the
        /// constructor fills ReportInfos.
        /// </summary>
        private ReportService _reportService = ServiceManager.Get<ReportService>();

        public ReportTypeSelectorViewModel()
        {
            ReportInfos = new ObservableCollection<ReportInfoAttribute>(
                _reportService.Items.Where(r => r.IsVisible).OrderBy(x => x.Name)
                );
            // With an empty list both lookups give null; the setter then fetches nothing and sets
            // no flags.
            Selected = ReportInfos.FirstOrDefault(i => _reportService.GetReportType(i).Name.ToLower() == "pdfreport") ??
                       ReportInfos.FirstOrDefault();
        }

        /// <summary>
        /// Clearing and then restoring Selected re-raises its notifications and asks the report
        /// service for the report again; if prev is null, nothing is fetched.
        /// </summary>
        public void Refresh()
        {
            var prev = Selected;
            Selected = null;
            Selected = prev;
        }

        private Report _report;
        public Report SelectedReport
        {
            get { return _report; }
            set
            {
                // Compares references, so assigning the same Report object again raises nothing.
                if (value == _report) return;
                _report = value;
                OnPropertyChanged(SELECTEDREPORT);
            }
        }

        private bool _critical;
        /// <summary>
        /// Backed by _critical.
        /// </summary>
        public bool IsHtmlReport
        {
            get { return _critical; }
            set
            {
                if (_critical == value) return;
                _critical = value;
                OnPropertyChanged("IsHtmlReport");
            }
        }

        private bool _isXmlReport;
        public bool IsXmlReport
        {
            get { return _isXmlReport; }
            set
            {
                if (_isXmlReport == value) return;
                _isXmlReport = value;
                OnPropertyChanged("IsXmlReport");
            }
        }

        private bool _isWordReport;
        public bool IsWordReport
        {
            get { return _isWordReport; }
            set
            {
                if (_isWordReport == value) return;
                _isWordReport = value;
                OnPropertyChanged("IsWordReport");
            }
        }

        private bool _canProtect;
        public bool CanProtect
        {
            get { return _canProtect; }
            set
            {
                if (_canProtect == value) return;
                _canProtect = value;
                OnPropertyChanged("CanProtect");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion INotifyPropertyChanged Members
    }
}
