/*
 * Renders a key-value pair as one phrase: the key in bold followed by ": ", then either a single
 * value or each item of a collection value on its own line. When any link target is present,
 * values become blue anchors. Collection items use the target at the same index, and a single
 * value uses the first non-empty target. The HideIfEmpty, highlight, CaptionAsTitle and
 * BoldContent flags adjust which chunks are emitted and how they are styled.
 */
using System;
using System.Linq;

using iTextSharp.text;

using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.PDF
{
	/// <summary>
	/// Write pair string element
	/// </summary>
    public class PairStringElementWriter : ElementWriter<PairStringElement>
    {

        public override ReportPdfElement Get(PairStringElement element, Repo repo, float parentWidth)
        {
            var pairs = element.Content;
            // Only reference-type sequences match through covariance. A string is an IEnumerable
            // of char and so is treated as a single value, while a list of value types such as
            // ints also falls through to the single-value branch.
            var manyChildren = pairs.Value as System.Collections.Generic.IEnumerable<object>;

            //Hiding key-value element if it is forbidden and value/collection is empty
            if (element.HideIfEmpty)
            {
                // With HideIfEmpty set, a null value, a value whose text is empty, or an empty
                // collection removes the whole pair, key included.
                if (pairs.Value == null) { return null; }
                if (pairs.Value.ToString() == "") { return null; }
                if (manyChildren != null && manyChildren.Count() == 0) { return null; }
            }

            // Highlighting is skipped when the highlight colour equals the text colour.
            var isHighlighted = element.IsHighlighted && element.Color != element.HighlightColor;
            if (parentWidth != 0)
            {
                // A non-zero width is reduced by 2, so 500 becomes 498. A zero width stays zero.
                parentWidth -= 2;
            }
            float fontSize = repo.PixelsToPoints(element.Size);
            
            var boldFont = new Font(repo.PdfFont, fontSize, Font.BOLD, new BaseColor(element.Color));
            // One non-empty target is enough to make every value a link.
            var isLink = element.LinkTargets != null && element.LinkTargets.Count(t => !String.IsNullOrEmpty(t)) > 0;
            var simpleFont = new Font(repo.PdfFont, fontSize, Font.NORMAL, isLink ? BaseColor.Blue : new BaseColor(element.Color));
            // The separator is appended before RTL processing, so it takes part in any reordering.
            // The key chunk is added only when the key is non-empty.
            var key = repo.SupportRtl(pairs.Key + ": ");
            var keyChunk = new Chunk(key, boldFont);
            
            if (isHighlighted)
            {
                keyChunk.SetBackground(new BaseColor(element.HighlightColor));
            }

            // This Phrase constructor takes the leading, so the line spacing equals the font size.
            var all = new Phrase(fontSize);
            if (!string.IsNullOrEmpty(pairs.Key))
            {
                all.Add(keyChunk);
            }

            // CaptionAsTitle places the values on the line below the key.
            if (element.CaptionAsTitle) { all.Add(Chunk.Newline); }

            if (manyChildren != null)
            {
                //Checking if value is an IEnumerable
                if (manyChildren.Count() > 0)
                {
                    for (int i = 0; i < manyChildren.Count(); i++)
                    {
                        if (manyChildren.ElementAt(i) != null
                            && !string.IsNullOrEmpty(manyChildren.ElementAt(i).ToString()))
                        {
                            var value = repo.SupportRtl(manyChildren.ElementAt(i).ToString());
                            
                            //Making items as links
                            if (isLink)
                            {
                                // LinkTargets is read at the same index as the item, so it needs
                                // at least as many entries as the collection has items.
                                string url = AdjustTargetLink(element.LinkTargets.ElementAt(i));
                                all.Add(new Anchor(fontSize, new Chunk(value, simpleFont)) { Reference = url });
                            }
                            else
                            {
                                // Collection items get no highlight background. Only the key and a
                                // single value are highlighted.
                                all.Add(new Chunk(value, element.BoldContent ? boldFont : simpleFont));
                            }

                            //Do not add newline in the end if it is the last item
                            if (i != manyChildren.Count() - 1)
                            {
                                all.Add(Chunk.Newline);
                            }
                        }
                    }
                }
            }
            else if (pairs.Value != null && !string.IsNullOrEmpty(pairs.Value.ToString()))
            {
                var value = repo.SupportRtl(pairs.Value.ToString());
                
                //Making one item as link
                if (isLink)
                {
                    // A single value links to the first non-empty target, ignoring any others.
                    var url = AdjustTargetLink(element.LinkTargets.First(t => !String.IsNullOrEmpty(t)));
                    all.Add(new Anchor(fontSize, new Chunk(value, simpleFont)) { Reference = url });
                }
                else
                {
                    var chunk = new Chunk(value, element.BoldContent ? boldFont : simpleFont);
                    if (isHighlighted)
                    {
                        chunk.SetBackground(new BaseColor(element.HighlightColor));
                    }
                    all.Add(chunk);
                }
            }

            return new ReportPdfElement(all, "", parentWidth, parentWidth);
        }

        #region helpers

        /// <summary>
        /// Deleting of extra Back-slash in the beginning of url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static string AdjustTargetLink(string url)
        {
            // An empty target yields a null reference for the anchor.
            if (string.IsNullOrEmpty(url)) { return null; }

            // Only values containing "http:" return early. An https URL does not contain that text
            // and goes on to the backslash check.
            if (url.IndexOf("http:") >= 0)
            {
                return url;
            }

            try
            {
                if (url.StartsWith("\\"))
                {
                    // Only the first character is removed; for example, a path starting with two
                    // backslashes keeps one.
                    var index = url.IndexOf("\\");
                    url = url.Remove(index, @"\".Length);
                }
                return url;
            }
            catch (Exception)
            {
                return url;
            }
        }

        #endregion
    }
}
