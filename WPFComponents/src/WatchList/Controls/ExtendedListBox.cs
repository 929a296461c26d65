using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.WatchList.Controls
{
    /// <summary>
    /// A list box whose selected items can be bound: SelectedItemsList holds a copy of them after
    /// every change of the selection.
    /// </summary>
    public class ExtendedListBox : ListBox
    {
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList", typeof(IEnumerable), typeof(ExtendedListBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ExtendedListBox()
        {
            SelectionMode = SelectionMode.Extended;
        }

        public IEnumerable SelectedItemsList
        {
            get { return (IEnumerable)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedItemsList = SelectedItems.Cast<object>().ToList();
        }
    }
}
