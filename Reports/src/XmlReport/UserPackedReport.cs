/*
 * A packed report with the ".ufdp" extension whose content is a user account package rather than
 * an XML report.
 */
using Zalvetor.Common.Services.Common;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;
using Data;
using ReportBase;
using Services.Logger;
using Services.Trace;

namespace Reports.XmlReport
{
    [ReportInfo("ufdp")]
    public class UserPackedReport : PackedXmlReport
    {
        private const string _reportExtension = ".ufdp";

        /// <summary>
        /// IsSingleReport is always true, so SaveInternal opens the zip before saving the content
        /// and hands it over. The result is not opened when done, and HasSubFolder is false.
        /// </summary>
        public UserPackedReport()
        {
            OpenWhenDone = false;
            IsSingleReport = true;
            HasSubFolder = false;            
        }

        protected override string ReportExtension
        {
            get { return _reportExtension; }
        }

        /// <summary>
        /// The content is an XmlUserPackage named "Account package" with ComputeSHA2 switched on.
        /// </summary>
        protected override Report GetContentReport(string path)
        {
            return new XmlUserPackage
                {
                    TargetPath = path,
                    ComputeSHA2 = true,
                    Set = Set,
                    FileName = "Account package",
                    AdditionalFields = AdditionalFields,
                    IsSingleReport = IsSingleReport,
                };
        }
    }
}
