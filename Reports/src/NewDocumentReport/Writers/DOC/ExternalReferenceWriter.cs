using System.Drawing;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class ExternalReferenceWriter : ElementWriter<ExternalReference>
    {
        /// <summary>
        /// Links content to its URL; a bookmark is placed first so internal references can target
        /// this element.
        /// </summary>
        public override void Write(ExternalReference element, Repo repo)
        {
            repo.PutBookmark(element.Id);

            IElement content = element.Content;

            if (typeof(StringElement).IsAssignableFrom(content.GetType()))
            {
                // An empty URL falls back to a plain string writer without a hyperlink.
                var stringWriter = string.IsNullOrEmpty(element.Url)
                    ? new StringWriter()
                    : new StringWriter(element.Url);

                WriteString(stringWriter, content, repo);
                return;
            }

            if (content is ImageSrc)
            {
                var imageScrWriter = new ImageScrWriter(element.Url);
                imageScrWriter.Write(content, repo);
                return;
            }

            if (content is IconElement)
            {
                var iconElementWriter = new IconElementWriter(element.Url);
                iconElementWriter.Write(content, repo);
                return;
            }

            // Other content types are written without a link.
            repo.Write(element.Content);
        }

        /// <summary>
        /// Writes a string element with the given writer. A badge is drawn bold white on grey; the
        /// grey shading is set on the builder's font, so only the badge's runs take it, and the
        /// previous shading is restored after the badge is written.
        /// </summary>
        internal static void WriteString(StringWriter stringWriter, IElement content, Repo repo)
        {
            Color? previousBack = null;
            if (content is Badge)
            {
                var badge = content as StringElement;
                var back = repo.DocumentBuilder.Font.Shading;
                previousBack = back.BackgroundPatternColor;
                back.BackgroundPatternColor = Color.Gray;

                badge.Color = Color.White;
                badge.Size = 9;
                badge.Style = FontStyle.Bold;
            }

            stringWriter.Write(content, repo);
            if (previousBack.HasValue)
                repo.DocumentBuilder.Font.Shading.BackgroundPatternColor = previousBack.Value;
        }
    }
}
