/*
 * List view model: observable items, selected item, filter text, and Fill to load a sequence.
 */
using System.Collections;
using System.Collections.Specialized;

namespace WPFComponents.Utils.MVVM
{
    public interface IFilteredListVM
    {
        INotifyCollectionChanged Items { get; }
        object SelectedItem { get; set; }
        string Filter { get; set; }

        void Fill(IEnumerable items);
    }
}
