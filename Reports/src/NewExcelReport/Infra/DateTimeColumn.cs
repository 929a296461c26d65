/*
 * Defines a DateTime column; without a title, it uses the resource string "GlobalDate".
 */
using Common.Resources;

namespace Reports.NewExcelReport.Infra
{
    public class DateTimeColumn : AbstractModelColumn
    {
        public DateTimeColumn(string title) : base(ColumnType.DateTime) {
            this.Title = title;
        }

        public DateTimeColumn() : this(ResourceService.GetString("GlobalDate")) {}
    }
}
