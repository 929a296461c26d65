/*
 * User control that disposes its ConversationViewModel when it stops using it, and passes the
 * inner list's selection changes on to subscribers. On a DataContext change it disposes the old
 * value, and when CleanUp is called it disposes the current one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WPFComponents.Controls;
using WPFComponents.Utils.Behaviors;
using WPFComponents.DataDisplay.ConversationView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WPFComponents.MessageConversationView
{
    /// <summary>
    /// Interaction logic for ConversationControl.xaml
    /// </summary>
    public partial class ConversationControl : UserControl, ICleanUp
    {
        #region Constructor

        public ConversationControl()
        {

            InitializeComponent();

            // The control disposes any view model it is handed once that model is replaced, so a
            // model swapped out must not be reused elsewhere.
            this.DataContextChanged += ConversationControlDataContextChanged;
        }

        private static void ConversationControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DisposeViewModel(e.OldValue);
        }

        #endregion

        public event EventHandler<SelectionChangedArgs> ListSelectionChanged;

        #region ICleanUp implementation

        public void CleanUp()
        {
            DisposeViewModel(DataContext);
        }

        private static void DisposeViewModel(object dataContext)
        {
            // Any other DataContext type, and null, is ignored without error.
            var viewModel = dataContext as ConversationViewModel;

            if (viewModel != null)
            {
                viewModel.Dispose();
            }
        }

        #endregion

        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "ignore")]
        void itemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The extra arguments are the fixed values -1, -1, false, false, so only the wrapped
            // WPF args describe this change.
            OnSelectionChanged(new SelectionChangedArgs(e, -1, -1, false, false));
        }

        void OnSelectionChanged(SelectionChangedArgs args)
        {
            if (ListSelectionChanged != null)
            {
                ListSelectionChanged(this, args);
            }
        }
    }
}
