/*
 * Wraps a long integer as a cell of the Number type; the value is stored as given and read through
 * the base class.
 */
using System.Diagnostics;

namespace Reports.NewExcelReport.Infra
{
    [DebuggerDisplay("Value={Value}")]
    public class NumericCellValue : BaseCellValue
    {

        public NumericCellValue(long value)
        {
            _value = value;
        }

        public override CellType CellType
        {
            get { return CellType.Number; }
        }

    }
}
