/*
 * Plain settable values in two matching groups, before and after a result: a show flag, count,
 * length, filter text and data type for each side, plus a flag for starting the after data at the
 * result end.
 */
namespace WPFComponents.DataDisplay.Hex.Search
{
    public class SearchAdditionalData
    {
        public bool ShowAdditionalDataBefore { get; set; }
        public bool ShowAdditionalDataAfter { get; set; }
        public int ShowBeforeCount { get; set; }
        public int ShowBeforeLength { get; set; }
        public string ShowBeforeFilter { get; set; }
        public AdditionalDataType BeforeType { get; set; }
        public int ShowAfterCount { get; set; }
        public int ShowAfterLength { get; set; }
        public string ShowAfterFilter { get; set; }
        public bool ShowAfterAtResultEnd { get; set; }
        public AdditionalDataType AfterType { get; set; }
    }

}
