/*
 * Turns a block of text into a vertical Stack with one StringElement per non-empty line, cut to a
 * line limit, and appends a Warning linking to the full file when anything was cut. GetContent
 * stores the paths in static fields, GetLines computes the lines and the static warning flag, and
 * GetWarningContent reads the paths, so these steps must run in that order within one
 * construction. Because the fields are static, every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common.Resources;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Specialized;
using FontStyle = System.Drawing.FontStyle;

namespace Reports.NewDocumentReport.Elements.Strings
{
    public class TruncatedStringElement : ContentElement
    {
        #region Private Members
        private static bool _setWarning;
        private static string _fullFilePath;
        private static string _relativePath;

        #endregion

        #region public Methods

        public TruncatedStringElement(string fullFilePath, string relativePath, int linesLimit, string content)
            :
            base(GetContent(fullFilePath, relativePath, linesLimit, content))
        {
        }

        #endregion

        #region private Methods
        private static IEnumerable<IElement> GetLines(string content, int? maxLines)
        {
            _setWarning = false;

            if (string.IsNullOrEmpty(content))
            {
                return new StringElement[] { };
            }

            // Text longer than limit times 100 characters is cut first: with a limit of 3 and 500
            // characters, only the first 300 are kept and the warning is set. A limit of zero or
            // less skips the cut.
            if (maxLines != null && content.Length > maxLines.Value * 100) 
            {
                if(maxLines>0&&maxLines!=null)
                {
                    content = content.Substring(0, maxLines.Value * 100);
                    _setWarning = true;
                }
                
            }
            

            // Splitting on either character with RemoveEmptyEntries treats a CRLF pair as one
            // break and drops blank lines, so blank lines are not counted against the limit.
            var lines = content.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            // Sets the warning from the line count; only the first maxLines lines of the possibly
            // cut text are returned.
            if (!_setWarning)
            {
                _setWarning = lines.Count() > maxLines && maxLines > 0;
            }
            // With limit 2 and the lines a, b and c, the warning is set and only a and b are
            // returned. With limit 0, every line is returned.
            return (maxLines > 0 ? lines.Take(maxLines.Value) : lines).Select(i => new StringElement(i));
        }

        private static Stack GetContent(string fullFilePath, string relativePath, int linesLimit, string content)
        {
            _fullFilePath = fullFilePath;
            _relativePath = relativePath;

            var elements = GetLines(content, linesLimit);
            if (_setWarning)
            {
                elements = elements.Concat(new IElement[] {new Warning(GetWarningContent())});
            }

            return new Stack(Stack.OrientationType.Vertical, elements.ToArray());

        }

        private static IElement GetWarningContent()
        {
            return new Stack(Stack.OrientationType.Horizontal,
                new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportItemTruncated")),
                new ExternalReference(new StringElement("  " + ResourceService.GetString("ReportsDocumentReportDocumentReportOpenFullItemFile")), _relativePath, _fullFilePath, true));
        }
        #endregion

        #region Properties

        public FontStyle Style { get; set; }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public int Size { get; set; }
        public string FontFamily { get; set; }
        public Color Background { get; set; }


        #endregion

        private Color _color = Color.FromArgb(75, 75, 75);
    }
}
