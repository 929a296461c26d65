/*
 * Wraps an element with a file name and a link target; the one-argument constructor leaves
 * FileName null and Target empty.
 */
namespace Reports.NewDocumentReport.Elements.Content
{
    public class OpenLinkElement : ContentElement
    {
        public string Target { get; private set; }
        public string FileName { get; private set; }

        public OpenLinkElement(IElement content) : this(content, null)
        {
        }

        public OpenLinkElement(IElement content, string fileName, string target = "") : base(content)
        {
            FileName = fileName;
            Target = target;
        }
    }
}
