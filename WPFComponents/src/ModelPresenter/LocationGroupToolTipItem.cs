/*
 * Pairs a location category with a count, both set by the constructor and changeable afterwards
 * through public setters.
 */
namespace WPFComponents.ModelPresenter
{
    using System.ComponentModel;
    using Data;
    using Zalvetor.Common.Utils.WPF.MVVM;

    public class LocationGroupToolTipItem : BaseVM
    {
        public LocationGroupToolTipItem(LocationCategories category, int count)
        {
            Count = count;
            Category = category;
        }

        public int Count { get; set; }
        public LocationCategories Category { get; set; }
    }
}
