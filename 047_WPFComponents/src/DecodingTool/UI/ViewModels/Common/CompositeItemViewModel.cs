/*
 * Adds a Children collection of child view models, and [ContentProperty] makes XAML content
 * elements of a derived item fill it.
 */
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    [ContentProperty("Children")]
    public abstract class CompositeItemViewModel<TChildren, TItem> : ItemViewModel<TItem>
    {
        #region Children

        public ObservableCollection<TChildren> Children { get; set; }

        #endregion
    }
}
