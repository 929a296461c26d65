namespace Reports.NewDocumentReport.Extensions
{
    /// <summary>
    /// Keys of the program's strings (GlobalResources) that the report tables look up.
    /// </summary>
    public static class GlobalResourceStrings
    {
        public const string ChatStartTime = "ChatStartTime";
        public const string EndTime = "EndTime";
        public const string GlobalAddress = "GlobalAddress";
        public const string GlobalDescription = "GlobalDescription";
        public const string GlobalName = "GlobalName";
        public const string GlobalSource = "GlobalSource";
        public const string GlobalTime = "GlobalTime";
        public const string GlobalType = "GlobalType";
        public const string GlobalWaypoint = "GlobalWaypoint";
        public const string LocationMap = "LocationMap";
        public const string LocationMapAddress = "LocationMapAddress";
        public const string LocationPrecision = "LocationPrecision";
        public const string ReportsDocumentReportDocumentReportJourneyMorePoints = "ReportsDocumentReportDocumentReportJourneyMorePoints";
        public const string ReportsDocumentReportDocumentReportJourneyTruncated = "ReportsDocumentReportDocumentReportJourneyTruncated";
        public const string ReportsDocumentReportDocumentReportOpenFullJourneyFile = "ReportsDocumentReportDocumentReportOpenFullJourneyFile";
    }
}
