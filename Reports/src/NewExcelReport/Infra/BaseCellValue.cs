/*
 * Base for cell values. It holds a raw object, which subclasses pass to the constructor or assign
 * to _value themselves, and Value returns it unchanged unless overridden.
 */
namespace Reports.NewExcelReport.Infra
{
    public abstract class BaseCellValue : ICellValue
    {
        protected object _value;
        public abstract CellType CellType { get; }

        protected BaseCellValue(object value)
        {
            _value = value;
        }
        protected BaseCellValue()
        {

        }
        public virtual object Value { get { return _value; } }


        public bool IncludeTranslation { get; set; }
    }
}
