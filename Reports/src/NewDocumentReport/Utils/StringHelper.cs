/*
 * Joins string sequences into report text, cuts text after a given number of line breaks, and
 * supplies a StringWriter whose reported Encoding is chosen by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Reports.NewDocumentReport.Utils
{
    internal static class StringHelper
    {
        /// <summary>
        /// Null yields an empty string; otherwise items are joined with LF.
        /// </summary>
        internal static string GetStringForReport(this IEnumerable<string> enumerable)
        {
            if (enumerable == null)
                return string.Empty;

            return string.Join("\n", enumerable);
        }

        internal static string TruncateString(string content, int rowsNumber, ref bool wasTruncated)
        {
            wasTruncated = false;
            int i = 0, rowsCounter = 0;

            // CRLF pairs are turned into a single newline, so each CRLF, lone CR or lone LF
            // counts as one row break.
            content = content.Replace("\r\n", "\n");

            // Stops at the rowsNumber-th break, leaving i on it. E.g. "a\nb\nc" with rowsNumber 1
            // stops at i=1 and returns "a"; with fewer breaks, i ends at Length−1. rowsNumber 0
            // never matches.
            for (i = 0; i < content.Length - 1; i++)
            {
                var charAtLocationI = content.Substring(i, 1);
                if (charAtLocationI == "\n" || charAtLocationI == "\r")
                {
                    rowsCounter++;

                    if (rowsCounter == rowsNumber)
                        break;
                }
            }

            // Truncates only when more than one character follows position i, so "a\nb" with
            // rowsNumber 1 is returned whole and wasTruncated stays false.
            if (content.Length > (i + 2))
            {
                wasTruncated = true;
                return content.Substring(0, i);
            }

            return content;
        }
    }

    /// <summary>
    /// Specialized StringWriter which can be initialized with an expected Encoding.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// Returned as Encoding, which writers such as XmlWriter use for the XML declaration
        /// instead of StringWriter's default UTF-16.
        /// </summary>
        private readonly Encoding _encoding;

        public StringWriterWithEncoding(StringBuilder sb, Encoding encoding)
            : base(sb)
        {
            _encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return _encoding; }
        }
    }
}
