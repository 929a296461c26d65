/*
 * Declares a report column of the Numbers type with the given title.
 */
using Zalvetor.Common.Services.Infrastructure;
using Data;

namespace Reports.NewExcelReport.Infra
{
    public class NumericColumn : AbstractModelColumn
    {
        public NumericColumn(string title) : base(ColumnType.Numbers)
        {
            Title = title;
        }
    }
}
