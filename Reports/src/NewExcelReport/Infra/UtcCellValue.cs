/*
 * A timestamp cell of the UtcDateTime type whose value is the timestamp's ToString text, not a
 * DateTime.
 */
using Utils.Types;

namespace Reports.NewExcelReport.Infra
{
    public class UtcCellValue : TimeStampCellValue
    {
        public UtcCellValue(TimeStamp value) : base(value)
        {
        }

        protected override CellType GetCellType()
        {
            return CellType.UtcDateTime;
        }

        protected override object FormatTimestamp(TimeStamp value)
        {
            return value.ToString();
        }
    }
}
