/*
 * Defines a column of type BigString with the given title.
 */
using Common.Resources;

namespace Reports.NewExcelReport.Infra
{
    public class BigStringColumn : AbstractModelColumn
    {
        public BigStringColumn(string title) : base(ColumnType.BigString) {
            this.Title = title;
        }
    }
}
