/*
 * Turns a mail message body into report content: each text line becomes a string followed by a
 * <br> element, optionally limited to a number of lines. ShouldTruncate uses the same GetLines
 * logic to tell whether that limit would drop anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Data.Models;

namespace Reports.NewDocumentReport.Utils
{
	public static class MailMessageUtils
	{
		/// <summary>
		/// Passes a null limit, so every non-empty line of the body is returned.
		/// </summary>
		public static IEnumerable<object> ToHtmlWithLineBrakes(this MailMessage email)
		{
		    return ToHtmlWithLineBrakes(email, default(int?));
		}

	    public static IEnumerable<object> ToHtmlWithLineBrakes(this MailMessage email, int? maxLines)
		{
		    if (!email.Body.HasContent)
		    {
		        yield break;
		    }

		    var lines = GetLines(email, maxLines);

		    foreach (var line in lines)
		    {
                // The output alternates a string and an XElement for each line, so the caller
                // receives mixed content nodes rather than one string.
                yield return " " + line;
		        yield return new XElement("br");
		    }
		}

	    public static bool ShouldTruncate(this MailMessage email, int maxLines)
	    {
            if (!email.Body.HasContent)
            {
                return false;
            }
            // True only when the limited line count is smaller than the full count; the character
            // cap in GetLines can also lower the limited count.
            return GetLines(email, maxLines).Length < GetLines(email, null).Length;
	    }

	    private static string[] GetLines(MailMessage email, int? maxLines)
	    {
            if (!email.Body.HasContent)
            {
                return new string[0];
            }

            string body = email.Body.Value;

            // Cuts the text before splitting, e.g. maxLines 3 keeps at most 300 characters, so a
            // long line may end mid-text even with fewer than 3 lines.
            if (maxLines.HasValue && body.Length > maxLines.Value * 100)
            {
                body = body.Substring(0, maxLines.Value * 100);
            }

            // Splitting on both CR and LF with RemoveEmptyEntries makes a CRLF pair count as one
            // break and drops blank lines.
            string[] lines = body.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            if (maxLines.HasValue)
            {
                lines = lines.Take(maxLines.Value).ToArray();
            }
            return lines;
	    }
	}
}
