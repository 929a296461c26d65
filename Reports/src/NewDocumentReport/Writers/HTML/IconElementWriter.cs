/*
 * Renders an icon element as an inline span whose icon-{IconId} class picks up the background
 * image rule that HtmlWriter generates, with the element's content, or an empty placeholder span,
 * inside.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class IconElementWriter : ElementWriter<IconElement>
    {
        public override XElement Get(IconElement element, Repo repo)
        {
            string tabbing = element.Tabbing.ToString();
            return new XElement("span",
                                    new XAttribute("cellspacing", tabbing),
                                    new XAttribute("id", element.Id ?? ""),
                                    new XAttribute("class", GetIconClass(element)),
                                    element.Content == null ? new XElement("span", "", new XAttribute("class", "icon-placeholder")) : repo.Get(element.Content),
                                    new XAttribute("style", "display:inline;"));
        }

        /// <summary>
        /// For IconId 7 and a position whose text is Left this yields "icon icon-7 icon-pos-left".
        /// </summary>
        private string GetIconClass(IconElement element)
        {
            var iconClass = "icon";
            iconClass += string.Format(" icon-{0}", element.IconId);
            iconClass += string.Format(" icon-pos-{0}", element.Position.ToString().ToLower());

            return iconClass;
        }
    }
}
