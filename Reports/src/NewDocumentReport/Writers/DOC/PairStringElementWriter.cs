/*
 * Writes a caption and value pair as text: a bold "Key: " caption, then the value as one line or
 * as one line per item of a sequence. Values are written as plain text, as hyperlinks or, when
 * StructeredContent is set, as report elements through the repo, wrapped in an ExternalReference
 * when a link exists. Font colour, size, bidi and highlight are set directly on the shared builder
 * font, and the highlight is restored after each highlighted run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class PairStringElementWriter : ElementWriter<PairStringElement>
    {
        public override void Write(PairStringElement element, Repo repo)
        {
            KeyValuePair<string, object> content = element.Content;
            // A string value is not an IEnumerable<object> because covariance excludes char, so it
            // is written as a single value, not char by char.
            IEnumerable<object> values = content.Value as IEnumerable<object>;

            // HideIfEmpty skips everything, the bookmark included, for a null value, an empty
            // ToString or an empty sequence.
            if (element.HideIfEmpty)
            {
                if (content.Value == null) return;
                else if (content.Value.ToString() == "") return;
                else if (values != null && !values.Any()) return;
            }

            if (!string.IsNullOrEmpty(element.Id))
            {
                repo.PutBookmark(element.Id);
            }

            var docFont = repo.DocumentBuilder.Font;
            docFont.Color = element.Color;
            // A zero size falls back to 8; other sizes are scaled by 0.8, so 10 becomes 8.
            docFont.Size = element.Size == 0 ? 8 : element.Size*0.8;
            docFont.SizeBi = docFont.Size;
            docFont.Italic = false;
            docFont.Underline = Underline.None;

            bool hasLinks = element.LinkTargets != null && element.LinkTargets.Any(t => !string.IsNullOrEmpty(t));
            // Highlighting is skipped when the highlight colour equals the text colour; the
            // builder's highlight is saved here and restored after each highlighted run.
            bool isHighlighted = element.IsHighlighted && element.Color != element.HighlightColor;
            Color docHiglightColor = docFont.HighlightColor;
            if (!string.IsNullOrEmpty(content.Key))
            {
                docFont.Bidi = repo.IsRTL(content.Key);
                docFont.Bold = true;
                if (isHighlighted) docFont.HighlightColor = element.HighlightColor;
                repo.DocumentBuilder.Write(String.Format("{0}: ", content.Key));
                // With CaptionAsTitle the value starts on the line below the caption.
                if (element.CaptionAsTitle)
                    repo.DocumentBuilder.Writeln();
                docFont.Bold = false;
                if (isHighlighted) docFont.HighlightColor = docHiglightColor;
            }

            // Without HideIfEmpty, a null value still ends the caption's line.
            if (content.Value == null)
            {
                repo.DocumentBuilder.Writeln();
                return;
            }
            else if (values != null)
            {
                int count = values.Count();
                // The i-th item takes the i-th link target; items past the end of LinkTargets get
                // an empty link.
                int linksCount = hasLinks ? element.LinkTargets.Count() : 0;

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        string link = hasLinks && i < linksCount ?
                            element.LinkTargets.ElementAt(i) : "";

                        if (element.StructeredContent)
                        {
                            // Structured content writes the i-th item, which must be an IElement,
                            // or the cast throws.
                            IElement structeredContent = string.IsNullOrEmpty(link)
                            ? (IElement)values.ElementAt(i)
                            : new ExternalReference((IElement)values.ElementAt(i), link);
                            repo.Write(structeredContent);
                        }
                        else
                        {
                            var writtenContent = values.ElementAt(i).ToString();
                            docFont.Bidi = repo.IsRTL(writtenContent);
                            if (isHighlighted) docFont.HighlightColor = element.HighlightColor;
                            // Linked text is drawn blue and underlined; plain text is written in
                            // element.Color.
                            if (hasLinks)
                            {
                                docFont.Color = Color.Blue;
                                docFont.Underline = Underline.Single;
                                repo.DocumentBuilder.InsertHyperlink(writtenContent, link, false);
                                repo.DocumentBuilder.Writeln();
                            }
                            else
                            {
                                docFont.Color = element.Color;
                                repo.DocumentBuilder.Writeln(writtenContent);
                            }
                            if (isHighlighted) docFont.HighlightColor = docHiglightColor;
                        }
                    }
                }
                else if (!element.CaptionAsTitle)
                {
                    // An empty sequence ends the line here unless CaptionAsTitle is set, since
                    // then the caption already ended with a line break.
                    repo.DocumentBuilder.Writeln();
                    return;
                }
            }
            else
            {
                // A single value uses the first link target, if there is one.
                string link = hasLinks ? element.LinkTargets.FirstOrDefault() : "";

                if (element.StructeredContent)
                {
                    IElement structeredContent = string.IsNullOrEmpty(link)
                        ? (IElement)content.Value
                        : new ExternalReference((IElement)content.Value, link);
                    repo.Write(structeredContent);
                }
                else
                {
                    var writtenContent = content.Value.ToString();
                    docFont.Bidi = repo.IsRTL(writtenContent);
                    if (isHighlighted) docFont.HighlightColor = element.HighlightColor;
                    if (hasLinks)
                    {
                        docFont.Color = Color.Blue;
                        docFont.Underline = Underline.Single;
                        repo.DocumentBuilder.InsertHyperlink(writtenContent, link, false);
                        repo.DocumentBuilder.Writeln();
                    }
                    else
                    {
                        docFont.Color = element.Color;
                        repo.DocumentBuilder.Writeln(writtenContent);
                    }
                    if (isHighlighted) docFont.HighlightColor = docHiglightColor;
                }
            }
        }
    }
}
