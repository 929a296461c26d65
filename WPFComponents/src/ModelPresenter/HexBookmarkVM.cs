/*
 * Presents a HexBookmark with a display name. When the bookmark's Source has content, the name
 * comes from MemoryRangeUtil.GetName on that value; otherwise it is the bookmark's ToString.
 * Changing the name raises a property-change notification.
 */
using Data.Memory;
using Data.Models;

using Data.Core;
using WPFComponents.VMCustomSort;

namespace WPFComponents.ModelPresenter
{
    [CustomSort(typeof(HexBookmarkCustomSort))]
    public class HexBookmarkVM : ModelVM
    {
        private string _sourceName;

        public HexBookmarkVM(HexBookmark model)
            : base(model)
        {

            // A null model still reaches the base constructor; SourceName then stays null.
            if (model == null)
                return;

            if (model.Source.HasContent)
                SourceName = MemoryRangeUtil.GetName(model.Source.Value);
            else
                SourceName = model.ToString();
        }

        public string SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                // Assigning an equal string raises no notification.
                if (_sourceName != value)
                {
                    _sourceName = value;
                    OnPropertyChanged("SourceName");
                }
            }
        }
    }
}
