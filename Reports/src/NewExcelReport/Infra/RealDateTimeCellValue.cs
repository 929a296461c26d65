/*
 * A date cell whose value is the timestamp's DateTime and whose type is RealDateTime, so the cell
 * holds a DateTime value and not the timestamp's text.
 */
using Utils.Types;

namespace Reports.NewExcelReport.Infra
{
    public class RealDateTimeCellValue : TimeStampCellValue
    {
        public RealDateTimeCellValue(TimeStamp value)
            : base(value)
        {
        }

        protected override CellType GetCellType()
        {
            return CellType.RealDateTime;
        }

        protected override object FormatTimestamp(TimeStamp value)
        {
            return value.Value.DateTime;
        }
    }
}
