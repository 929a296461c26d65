/*
 * Base for spreadsheet column definitions. It holds a title, a column type and a width that starts
 * at 100 with AutoSize on, and setting ColumnWidth turns AutoSize off.
 */
namespace Reports.NewExcelReport.Infra
{
    public abstract class AbstractModelColumn : IModelColumn
    {
        private const int DEFAULT_COLUMN_SIZE = 100;
        private const int MAX_COLUMN_SIZE = 300;
        private int _columnWidth = DEFAULT_COLUMN_SIZE;
        protected AbstractModelColumn(ColumnType type)
        {
            ColumnType = type;
            AutoSize = true;
        }
        public string Title { get; set; }
        public int ColumnWidth { get
        {
            return _columnWidth;
        }
            set {
                AutoSize = false;
                // AutoSize is already off by the time a negative value throws ArgumentException.
                if(value < 0)
                {
                    throw new System.ArgumentException();
                }
                // Values above 300 are clamped, so 450 is stored as 300; 0 is accepted.
                if (value > MAX_COLUMN_SIZE)
                {
                    value = MAX_COLUMN_SIZE;
                }
                _columnWidth = value;
            }
        }
        public ColumnType ColumnType { get; set; }
        public bool AutoSize { get; set; }
    }
}
