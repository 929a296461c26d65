/*
 * Builds a two-column name/value summary sheet. Its first row is the device name, followed by rows
 * from the project's extraction data, the report structure version, an academic-version marker,
 * the time zone and any caller-supplied fields. GetExtractionInfo stores how many rows it produced
 * in _rowsCount, so ItemsCount is only correct after GetRows has been enumerated. Report must be
 * assigned before that enumeration, because its flags are read while the rows are built. The sheet
 * reports no content for export reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Aspose.Cells;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Core;
using ReportBase;
using ReportBase.ReportSet;
using Reports.NewExcelReport.Infra;
using Services.Application;

namespace Reports.NewExcelReport.Worksheets
{
    public class SummarySheet : IModelSheet
    {
        private readonly bool _isExportReport;
        private readonly IEnumerable<AdditionalField> _additionalFields;

        public SummarySheet(IEnumerable<AdditionalField> additionalFields, bool isExportReport = false)
        {
            _isExportReport = isExportReport;
            _additionalFields = additionalFields;
            // The sheet number is fixed at -2 and cannot be changed from outside.
            SheetNumber = -2;
        }

        public IEnumerable<IModelColumn> GetColumns()
        {
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalValue"));
        }

        public IEnumerable<IModelRow> GetRows(Set set)
        {
            // The device row is always first; it is not counted in _rowsCount, which is why
            // ItemsCount adds 1.
            yield return CreateKeyValueRow(ResourceService.GetString("GlobalDevice"), set.DeviceName);

            foreach (var info in GetExtractionInfo(set))
            {
                yield return CreateKeyValueRow(info.Name, info.Value);
            }
        }

        public bool OriginalOrder { get; set; }
        public int SheetNumber { get; private set; }

        public bool HasContent(Set set)
        {
            return !_isExportReport;
        }

        public string Title
        {
            get { return ResourceService.GetString("GlobalSummary"); }
        }

        /// <summary>
        /// Returns 1 until GetRows has run, because _rowsCount stays 0 until GetExtractionInfo sets
        /// it.
        /// </summary>
        public int ItemsCount { get { return _rowsCount + 1; } }
        public bool DefaultSorting { get; set; }
        public NewExcelReport Report { get; set; }

        private IEnumerable<AdditionalField> GetExtractionInfo(Set set)
        {
            // Names are localized before filtering, and entries with empty values are dropped.
            // Sorting looks only at the first character of each name, and OrderBy is stable, so
            // names sharing a first letter keep their source order.
            var extractionInfo = new List<AdditionalField>(set.Project.ExtractionData
                .Select(m => new AdditionalField(ResourceService.GetString(m.Name), m.Value))
                .Where(f => !string.IsNullOrEmpty(f.Value))
                .OrderBy(f => f.Name.Substring(0, 1)));

            extractionInfo.Add(new AdditionalField(ResourceService.GetString("ReportsNewDocumentReportStructureVersion"),
                                                   ServiceManager.Get<ApplicationService>().Version.ToString()));

            // The version-type row is added only for academic versions, so its value is always the
            // academic label.
            if (Report.IsAcademicVersion)
            {
                extractionInfo.Add(new AdditionalField(ResourceService.GetString("GlobalVersionType"),
                                                   Report.IsAcademicVersion ? ResourceService.GetString("VersionTypeAcademic") : ""));
            }

            var windowsTimeZoneSet = set.Project.DataStore.TimeZoneInfo;

            // With no time zone, the localized original-time-zone text is used. With an empty Id,
            // an offset string is built instead: 5h30 gives "UTC+5:30", and -3h30 gives Hours -3
            // and Minutes -30, which becomes "UTC-3:30". Otherwise the zone's DisplayName is used.
            var windowsTZ = windowsTimeZoneSet != null
                ? (string.IsNullOrEmpty(windowsTimeZoneSet.Id)
                    ? string.Format("{0}{1}", string.Format("UTC{0}{1}",
                                                            windowsTimeZoneSet.BaseUtcOffset.Hours < 0 ? "-" : "+",
                                                            Math.Abs(windowsTimeZoneSet.BaseUtcOffset.Hours)),
                                    windowsTimeZoneSet.BaseUtcOffset.Minutes != 0
                                        ? string.Format(":{0}", Math.Abs(windowsTimeZoneSet.BaseUtcOffset.Minutes))
                                        : "")
                    : windowsTimeZoneSet.DisplayName)
                : ResourceService.GetString(
                    "ClientConfigurationGeneralConfigurationPageOriginalTimeZoneValue");
            extractionInfo
                .Add(new AdditionalField(ResourceService.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettings"), windowsTZ));

            // Caller fields come last, and only those with both a name and a value are kept.
            var additionalFields = _additionalFields.Where(f => !string.IsNullOrEmpty(f.Value) && !string.IsNullOrEmpty(f.Name));
            extractionInfo.AddRange(additionalFields);

            _rowsCount = extractionInfo.Count;
            return extractionInfo;
        }

        private static ModelRow CreateKeyValueRow(string name, string value)
        {
            var row = new ModelRow();
            row.AddCells(new StringCellValue(name), new StringCellValue(value));
            return row;
        }

        private int _rowsCount;
    }
}
