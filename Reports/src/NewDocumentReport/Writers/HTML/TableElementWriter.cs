/*
 * Renders a TableElement as an HTML table with a border attribute taken from the gridline setting,
 * an optional thead built from Headers, and a tbody with one tr per table row. Each row's cells
 * are rendered through Repo. Each row's class carries odd/even striping and, for colored rows, a
 * background key from Repo. Each cell takes its alignment, padding and, for headerless tables,
 * width from the header at the same index. Rows are built either inside a progress task created by
 * the report or by a plain loop, and both paths stop once the report is canceled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using System.Linq;

namespace Reports.NewDocumentReport.Writers.HTML
{
    /// <summary>
    /// Whether a table has headers is worked out per table, so a nested table rendered inside a cell
    /// does not affect the outer table's rows.
    /// </summary>
    public class TableElementWriter : ElementWriter<TableElement>
    {
        public override XElement Get(TableElement element, Repo repo)
        {
            // A split table counts as headerless here, which adds the "no-headers" class and moves
            // header widths onto the cells, while GetHeader checks NoHeaders alone.
            var noHeaders = element.IsSplittedTable || element.NoHeaders;

            return new XElement("table",
                element.WithoutGridlines ? new XAttribute("border", "0") : new XAttribute("border", "1"),
                noHeaders ? new XAttribute("class", "no-headers") : null,
                GetHeader(element, repo),
                new XElement("tbody", GetRows(element, repo, noHeaders))
                );
        }

        private static IEnumerable<XElement> GetRows(TableElement element, Repo repo, bool noHeaders)
        {
            List<XElement> elementsList = new List<XElement>();
            // Striping starts at "odd"; with AlternateRowColors off, every row gets "tr-even".
            var odd = true;
           
            if (element.NotiFyProgressRow)
            {
                using (var m = repo.Report.CreateTask(element.NotifyMessage, element,true,element.Total))
                {
                    // The lambda receives rows from the task, and returning inside it skips only
                    // that row, unlike the loop path below.
                    m.Run(row =>
                    {
                        if (repo.Report.Canceled)
                        {
                            return;
                        }
                        var clazz = string.Format("tr-{0}",
                            element.AlternateRowColors ? (odd ? "odd" : "even") : "even");

                        // Example: an odd row with a background color gives a class such as
                        // "tr-odd g2".
                        if (row.BgColor != Color.Transparent)
                        {
                            clazz += " " + repo.GetBgColorKey(row.BgColor);
                        }
                        // Cell i uses Headers[i], so a row with more cells than headers throws an
                        // index error.
                        elementsList.Add(new XElement("tr", new XAttribute("class", clazz),
                                    repo.Get(row.Cast<IElement>())
                                        .Select((el, i) => GetCell(el, element.Headers[i].Alignment,
                                                        element.Headers[i].NoPadding, noHeaders? element.Headers[i].Width:-1))));
                        odd = !odd;
                    });
                }
            }
            else
            {
                foreach (var row in element)
                {
                    // On cancellation this path returns null, so the tbody gets no rows.
                    if(repo.Report.Canceled)
                        return null;

                    var clazz = string.Format("tr-{0}", element.AlternateRowColors ? (odd ? "odd" : "even") : "even");

                    if (row.BgColor != Color.Transparent)
                    {
                        clazz += " " + repo.GetBgColorKey(row.BgColor);
                    }
                    elementsList.Add(new XElement("tr", new XAttribute("class", clazz),
                                repo.Get(row.Cast<IElement>())
                                    .Select((el, i) => GetCell(el, element.Headers[i].Alignment,
                                                    element.Headers[i].NoPadding, noHeaders ? element.Headers[i].Width : -1))));
                    odd = !odd;
                
                    
                }
            }
            return elementsList;
            
        }

        /// <summary>
        /// Left and HeaderCentered give no class, Center gives "td-c" and Right gives "td-r"; any
        /// other value throws. noPadding appends " np", so Right becomes "td-r np".
        /// </summary>
        private static XElement GetCell(XElement el, CellAlignment alignment, bool noPadding, double width=-1)
        {
            var cellClassName = "td-";
            switch (alignment)
            {
                case CellAlignment.Left:
                case CellAlignment.HeaderCentered:
                    cellClassName = "";
                    break;
                case CellAlignment.Center:
                    cellClassName += "c";
                    break;
                case CellAlignment.Right:
                    cellClassName += "r";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("alignment");
            }

            if (noPadding)
            {
                cellClassName += " np";
            }

            // The width attribute is written only when a width argument is given.
            return new XElement("td",
                cellClassName == "" ? null : new XAttribute("class", cellClassName), el,
                  width != -1 ? new XAttribute("width", GetWidth(width)): null,
                new XAttribute("style", @"word-wrap:break-word"));
        }

        private static XElement GetHeader(TableElement element, Repo repo)
        {
            if (element.NoHeaders)
            {
                return null;
            }
            // An empty Headers list also suppresses the thead.
            if (!element.Headers.Any())
            {
                return null;
            }
            // HeadersColor is converted once per table and applied to each th as bgcolor.
            return new XElement("thead",
                new XElement("tr",
                             element.Headers.Select(h => GetHeader(h, repo, ConvertColorToString(element.HeadersColor)))));
        }

        private static XElement GetHeader(Header header, Repo repo, string color=null)
        {
            // The class uses the enum name, for example "th-Center".
            return new XElement("th",
                new XAttribute("class", string.Format("th-{0}", header.Alignment)),
                new XAttribute("width", GetWidth(header.Width)),
                string.IsNullOrEmpty(color)? null:  new XAttribute("bgcolor", color),
                repo.Get(header.Content)
                );
        }

        private static string ConvertColorToString(Color color)
        {
            if (color.IsEmpty)
            {
                return null;
            }

            // Alpha is dropped, so (255, 0, 0) gives "#FF0000". An empty color returns null above,
            // and then no bgcolor is written.
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// Widths below 1 are treated as fractions, so 0.25 gives "25%". A width of 0 gives an
        /// empty value, and 120 gives "120".
        /// </summary>
        private static string GetWidth(double width)
        {
            if (width == 0) { return ""; }

            if (width < 1) { return (width*100) + "%"; }

            return width.ToString();
        }
    }
}
