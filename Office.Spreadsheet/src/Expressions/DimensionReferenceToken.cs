/*
 * Holds the two ends of a dimension span as an index plus a locked flag each. They are stored as
 * given, with no check that the first index is not past the second. RowReferenceToken reads them
 * to project a full-row range and to write its text.
 */
namespace Office.Spreadsheet.Expressions
{
    internal abstract class DimensionReferenceToken : RangeReferenceToken
    {
        private readonly bool _firstlLocked;
        private readonly int _secondIndex;
        private readonly bool _secondLocked;
        private readonly int _firstIndex;

        protected DimensionReferenceToken(int firstIndex, bool firstLocked, int secondIndex, bool secondLocked)
        {
            _firstlLocked = firstLocked;
            _secondIndex = secondIndex;
            _secondLocked = secondLocked;
            _firstIndex = firstIndex;
        }

        public bool SecondLocked
        {
            get { return _secondLocked; }
        }

        public int SecondIndex
        {
            get { return _secondIndex; }
        }

        public int FirstIndex
        {
            get { return _firstIndex; }
        }

        public bool FirstlLocked
        {
            get { return _firstlLocked; }
        }
    }
}
