/*
 * Renders a grid as a table whose rows become tr elements of td cells rendered through the repo. A
 * thead carrying the column widths is added only when those widths differ, and an empty grid
 * yields null instead of a table. The table class comes from an overridable property, so
 * subclasses can change it.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Grids;

    public class GridWriter : ElementWriter<Grid>
    {
        public override XElement Get(Grid element, Repo repo)
        {
            if (!element.Any())
            {
                return null;
            }

            return new XElement(
                "table",
                new XAttribute("class", this.CssClass),
                this.GetHeader(element),
                new XElement("tbody", this.GetRows(element, repo)));
        }

        protected virtual string CssClass
        {
            get
            {
                return "grid";
            }
        }

        private IEnumerable<XElement> GetRows(Grid element, Repo repo)
        {
            return element.Select(row => new XElement("tr", row.Select((i, idx) => this.GetCell(i, element, idx, repo))));
        }

        private XElement GetCell(IElement el, Grid grid, int idx, Repo repo)
        {
            var align = "td-";

            // With no aligns the class is just "td-". Otherwise Aligns needs an entry for every
            // cell index, and the entry is lower-cased with every "l" removed, so "Right" gives
            // "td-right".
            if (grid.Defs.Aligns.Length > 0)
            {
                align += grid.Defs.Aligns[idx].ToLower().Replace("l", string.Empty);
            }

            return new XElement(
                "td",
                new XAttribute("class", align),
                new XAttribute("style", "word-wrap:break-word"),
                repo.Get(el));
        }

        private XElement GetHeader(Grid element)
        {
            // Equal minimum and maximum mean every column has the same width, so no header is
            // written. Min and Max throw on an empty Widths.
            if (element.Defs.Widths.Min() == element.Defs.Widths.Max())
            {
                return null;
            }

            return new XElement(
                "thead",
                element.Defs.Widths.Select(i => new XElement("th", new XAttribute("width", this.GetWidth(i)))));
        }

        /// <summary>
        /// Zero gives an empty width, values below 1 are fractions written as percentages (0.25
        /// gives "25%"), and any other value is written as a plain number (120 gives "120").
        /// </summary>
        private string GetWidth(double width)
        {
            if (width == 0)
            {
                return string.Empty;
            }

            if (width < 1)
            {
                return width * 100 + "%";
            }

            return width.ToString();
        }
    }
}
