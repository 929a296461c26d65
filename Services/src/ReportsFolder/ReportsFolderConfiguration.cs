using System;
using System.IO;
using Common.Resources;

namespace Services.ReportsFolder
{
    /// <summary>
    /// Where reports and exports are offered to be written when the user has chosen no folder
    /// yet: the reports folder (its name localized) under the user's documents.
    /// </summary>
    public class ReportsFolderConfiguration
    {
        public string DefaultReportFolder
        {
            get
            {
                var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                return Path.Combine(documents, ResourceService.GetString("ClientConfigurationGeneralConfigurationPageReportsFolderName"));
            }
        }
    }
}
