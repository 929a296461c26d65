/*
 * Shows a list of elements that may be cut to a limit, with a warning that links to the full
 * content in a separate file. Callers set WasTruncated or ForceWarning. Content then builds a new
 * vertical Stack from the kept items and, when needed, one trailing warning row.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Elements.Collections
{
    public class TruncatedCollection : Stack
    {
        public int Limit { get; set; }
        public bool ForceWarning { get; set; }
        public bool WasTruncated { get; set; }
        public string FullFilePath { get; set; }
        public string RelativePath { get; set; }

        public TruncatedCollection(string fullFilePath, string relativePath, int limit, params IElement[] elements)
            : base(elements)
        {
            FullFilePath = fullFilePath;
            RelativePath = relativePath;
            Limit = limit;
        }

        /// <summary>
        /// Leaves Limit at 0 and both paths null, so WasTruncated alone makes GetItems return
        /// nothing.
        /// </summary>
        public TruncatedCollection()
        {
            
        }

        /// <summary>
        /// Returns a fresh Stack on each read. For example, 10 elements with Limit 3 and
        /// WasTruncated set give 3 items plus the warning, 4 children in all.
        /// </summary>
        public Stack Content
        {
            get
            {
                IEnumerable<IElement>  list = GetItems();

                if (WasTruncated || ForceWarning)
                    list = list.Concat(new IElement[] { new Warning(GetWarningContent()) });
                return new Stack(OrientationType.Vertical, list.ToArray());
            }
        }

        /// <summary>
        /// Take(Limit) is applied only when WasTruncated is set. Otherwise every element is
        /// returned, even if there are more than Limit.
        /// </summary>
        public IEnumerable<IElement> GetItems()
        {
            if (WasTruncated)
            {
                return this.Take(Limit);
            }

            return this;
        }

        /// <summary>
        /// A horizontal row holds the truncation notice beside an ExternalReference to the full
        /// item file, built from RelativePath and FullFilePath.
        /// </summary>
        private IElement GetWarningContent()
        {
            return new Stack(OrientationType.Horizontal,
                new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportItemTruncated")),
                new ExternalReference(new StringElement("  " + ResourceService.GetString("ReportsDocumentReportDocumentReportOpenFullItemFile")), RelativePath, FullFilePath, true));
        }
    }
}
