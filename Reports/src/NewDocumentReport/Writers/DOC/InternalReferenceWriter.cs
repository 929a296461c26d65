/*
 * Writes an internal reference after its bookmark by linking its content to the target converted
 * by DocContentUtils.GetValidDocId. String content, badges included, goes through
 * ExternalReferenceWriter.WriteString and gets no link when the target is empty. Image and icon
 * content get writers carrying the converted target, and any other content is written through the
 * repo without a link.
 */
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class InternalReferenceWriter : ElementWriter<InternalReference>
    {
        public override void Write(Elements.InternalReference element, Repo repo)
        {
            var content = element.Content;

            repo.PutBookmark(element.Id);

            if (typeof(StringElement).IsAssignableFrom(content.GetType()))
            {
                // Same dispatch as ExternalReferenceWriter, but only this string branch checks for
                // an empty target.
                var stringWriter = string.IsNullOrEmpty(element.Target)
                    ? new StringWriter()
                    : new StringWriter(DocContentUtils.GetValidDocId(element.Target, true));

                ExternalReferenceWriter.WriteString(stringWriter, content, repo);
                return;
            }

            if (content is ImageSrc)
            {
                var imageScrWriter = new ImageScrWriter(DocContentUtils.GetValidDocId(element.Target, true));
                imageScrWriter.Write(content, repo);
                return;
            }

            if (content is IconElement)
            {
                var iconElementWriter = new IconElementWriter(DocContentUtils.GetValidDocId(element.Target, true));
                iconElementWriter.Write(content, repo);
                return;
            }

            repo.Write(element.Content);
        }
    }
}
