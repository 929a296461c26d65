/*
 * Turns ids into bookmark names by replacing hyphens with underscores, e.g. "a-b" → "a_b", or
 * "#a_b" for internal links; empty or null gives "". A hyperlink counts as a bookmark reference
 * when it starts with '#'.
 */
using Aspose.Words;
using System.Linq;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public static class DocContentUtils
    {
        public static string GetValidDocId(string id, bool internalLink = false)
        {
            if (!string.IsNullOrEmpty(id))
            {
                if (!internalLink)
                {
                    return id.Replace("-", "_");
                }

                return string.Format("#{0}", id.Replace("-", "_"));
            }

            return "";
        }
        public static bool IsBookmarkName(string hyperlink)
        {
            if (string.IsNullOrEmpty(hyperlink))
            {
                return false;
            }

            return hyperlink.FirstOrDefault() == '#';
        }
    }
}
