using Data.Core;
using WPFComponents.ModelPresenter;

namespace WPFComponents.VMCustomSort
{
    /// <summary>
    /// Orders hex bookmark rows by their source name, or like any model row for other columns.
    /// </summary>
    public class HexBookmarkCustomSort : CustomSort<HexBookmarkVM>
    {
        private readonly ModelVMCustomSort _modelSort = new ModelVMCustomSort();

        public override int Compare(HexBookmarkVM x, HexBookmarkVM y)
        {
            if (Column == "SourceName")
                return ModelVMCustomSort.CompareValues(x.SourceName, y.SourceName);

            _modelSort.Column = Column;
            return _modelSort.Compare(x, y);
        }
    }
}
