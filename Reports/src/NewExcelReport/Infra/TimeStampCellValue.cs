/*
 * Base class for timestamp cells. A null timestamp, or one whose DateTime is DateTime.MinValue,
 * reads as an empty string. Any other timestamp is passed to the subclass's FormatTimestamp, and
 * the cell type comes from the subclass's GetCellType.
 */
using System.Diagnostics;
using Utils.Types;

namespace Reports.NewExcelReport.Infra
{
    [DebuggerDisplay("Value={Value}")]
    public abstract class TimeStampCellValue : BaseCellValue
    {
        protected TimeStampCellValue(TimeStamp value)
        {
            _value = value;
        }

        public override object Value
        {
            get
            {
                var val = (TimeStamp) _value;
                if (_value == null) return string.Empty;
                if (val.Value.DateTime == System.DateTime.MinValue) return string.Empty;
                return FormatTimestamp(val);
            }
        }

        public override CellType CellType
        {
            get { return GetCellType(); }
        }

        protected abstract CellType GetCellType();

        protected abstract object FormatTimestamp(TimeStamp value);
    }
}
