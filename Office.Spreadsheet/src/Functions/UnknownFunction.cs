/*
 * Function for a name with no known implementation. Any call evaluates to Errors.NameError, and
 * both Name and LocalizedName return the name stored at construction.
 */
namespace Office.Spreadsheet.Functions
{
    internal class UnknownFunction : Function
    {
        private readonly string _name;

        public UnknownFunction(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The caller, sheet, workbook and arguments are all ignored; every call returns the name
        /// error.
        /// </summary>
        protected override object InvokeImp(Cell caller, Worksheet worksheet, Workbook workbook, object[] args)
        {
            return Errors.NameError;
        }

        public override string Name
        {
            get { return _name; }
        }

        public override string LocalizedName
        {
            get { return _name; }
        }

        internal override int MaximumParameterCount
        {
            get { return 0; }
        }

        internal override bool NoValueAccess
        {
            get { return false; }
        }
    }
}
