using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// Children is the XAML content property, so child elements declared in markup fill this
    /// collection.
    /// </summary>
    [ContentProperty("Children")]
    public abstract class CompositeItemViewModel<TChildren, TItem> : ItemViewModel<TItem>
    {
        #region Children

        /// <summary>
        /// Initialised to an empty collection, so markup content and the visitors that walk it
        /// always have a collection to use.
        /// </summary>
        public ObservableCollection<TChildren> Children { get; set; } = new ObservableCollection<TChildren>();

        #endregion
    }
}
