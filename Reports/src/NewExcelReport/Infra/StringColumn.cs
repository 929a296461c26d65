/*
 * Declares a report column of the String type with the given title.
 */
using System;
using Zalvetor.Common.Services.Infrastructure;
using Data;

namespace Reports.NewExcelReport.Infra
{
    public class StringColumn : AbstractModelColumn
    {
        public StringColumn(string title) : base(ColumnType.String)
        {
            Title = title;
        }
    }
}
