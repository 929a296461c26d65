/*
 * Renders a border element as a div whose class list holds CSS class keys from the repo for the
 * background colour, each border side that is set, the margin and the padding. The wrapped content
 * is then rendered through the same repo.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Drawing;
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements.Content;
    using Reports.NewDocumentReport.Elements.Specialized;

    public class BorderWriter : ElementWriter<Border>
    {
        public override XElement Get(Border element, Repo repo)
        {
            // The trailing space lets the background key be appended directly, while every later
            // key adds its own leading space.
            var css = "border ";

            if (element.Background != Color.Transparent)
            {
                css += repo.GetBgColorKey(element.Background);
            }

            if (element.Top != null)
            {
                css = css + " " + repo.GetBorderKey("top", element.Top);
            }

            if (element.Left != null)
            {
                css = css + " " + repo.GetBorderKey("left", element.Left);
            }

            if (element.Right != null)
            {
                css = css + " " + repo.GetBorderKey("right", element.Right);
            }

            if (element.Bottom != null)
            {
                css = css + " " + repo.GetBorderKey("bottom", element.Bottom);
            }

            // A zero margin or zero padding adds no class at all.
            if (element.Margin != 0)
            {
                css = css + " " + repo.GetMarginKey(element.Margin);
            }

            if (element.Padding != 0)
            {
                css = css + " " + repo.GetPaddingKey(element.Padding);
            }

            // Image content gives the div align="middle"; for any other content the attribute is
            // null, and XElement skips null content.
            var imgSrc = element.Content as ImageSrc;

            return new XElement(
                "div",
                new XAttribute("class", css),
                imgSrc != null ? new XAttribute("align", "middle") : null,
                repo.Get(element.Content));
        }
    }
}
