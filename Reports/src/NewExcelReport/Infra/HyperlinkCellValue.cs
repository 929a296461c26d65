/*
 * Holds a hyperlink cell: the displayed value, a link path exposed as ExtractedPath and an
 * optional screen tip, all reported under the HyperLink cell type.
 */
using System.Diagnostics;

namespace Reports.NewExcelReport.Infra
{

    [DebuggerDisplay("Value={Value}")]
    public class HyperlinkCellValue : BaseCellValue
    {

        public HyperlinkCellValue(object value, string path)
        {
            _value = value;
            _path = path;
        }

        /// <summary>
        /// Chains to the two-argument constructor; a cell built with that constructor alone has a
        /// null screen tip.
        /// </summary>
        public HyperlinkCellValue(object value, string path, string screenTip) : this(value, path)
        {
            _screenTip = screenTip;
        }

        public override object Value
        {
            get { return _value; }
        }

        public override CellType CellType
        {
            get { return CellType.HyperLink; }
        }

        public string ExtractedPath
        {
            get { return _path; }
        }

        public string ScreenTip
        {
            get { return _screenTip; }
        }

        private readonly string _path;
        private readonly string _screenTip;
    }
}
