/*
 * Builds the report's custom header and footer block, and copies the logo, as a single HTML
 * element. HasData is true when the header or footer HTML is non-empty or a logo is set.
 * Generation always yields exactly one element and falls back to an empty one after logging a
 * failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Services.Logger;

namespace Reports.NewDocumentReport.Structure
{
    internal class CustomHeaderGenerator : Generator<string>
    {
        public CustomHeaderGenerator()
        {
        }

        protected override bool HasData(StructureDocumentReport report)
        {
            return !string.IsNullOrEmpty(report.Header == null ? string.Empty : report.Header.Html)
                || !string.IsNullOrEmpty(report.Footer == null ? string.Empty : report.Footer.Html)
                || report.Logo != null;
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            IElement element = null;
            try
            {
                string targetLogoPath = "";
                // The logo gets a target path only when its source file exists; e.g. "brand.png"
                // maps to "<TargetPath>\resources\logo.png", keeping the extension.
                if (documentReport.Logo != null && !string.IsNullOrEmpty(documentReport.Logo.Path))
                {
                    if (File.Exists(documentReport.Logo.Path))
                    {
                        var ext = Path.GetExtension(documentReport.Logo.Path);
                        targetLogoPath = Path.Combine(Path.Combine(documentReport.TargetPath, "resources"), "logo" + ext);
                    }
                }

                // A missing logo passes empty paths.
                element = new HtmlElement(documentReport.Header, documentReport.Footer, documentReport.Logo == null ? "" : documentReport.Logo.Path, targetLogoPath);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the message.
                ServiceLog.Error(string.Format("CustomHeaderGenerator: {0}", ex.StackTrace));
                element = StringElement.Empty;
            }

            // Because this is an iterator, all of the work above runs only when the result is
            // enumerated.
            yield return element;
        }
    }
}
