/*
 * Holds a unit's name, set once at construction, and leaves converting values between units to
 * subclasses.
 */
namespace Office.Spreadsheet.AnalysisToolPak
{
    abstract class UnitBase
    {
        private string _name;

        public UnitBase(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Each subclass decides how a value in this unit maps into toUnit.
        /// </summary>
        public abstract double ConvertTo(double value, UnitBase toUnit);
    }
}
