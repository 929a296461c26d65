/*
 * Modal dialog that edits one AdditionalFieldItem in place. For a list item, the text is its
 * options joined by newlines; otherwise it is the item's default value. The constructor copies
 * these into dependency properties before InitializeComponent, so the XAML bindings start with
 * them. Save writes the text back into the same item and sets DialogResult to true. Cancel closes
 * and leaves the item untouched.
 */
using System.Linq;
using System.Windows;
using ReportBase;
using Microsoft.Scripting.Utils;

namespace WPFComponents.Reports
{
    public partial class AdditionalFieldOptionsEditorWindow : Window
    {
        public static readonly DependencyProperty OptionsProperty = DependencyProperty.Register("Options", typeof (string), typeof (AdditionalFieldOptionsEditorWindow));
        public static readonly DependencyProperty IsListProperty = DependencyProperty.Register("IsList", typeof(bool), typeof(AdditionalFieldOptionsEditorWindow));
        private readonly AdditionalFieldItem _item;

        public AdditionalFieldOptionsEditorWindow(AdditionalFieldItem item)
        {
            _item = item;
            IsList = _item.IsList;
            // Options ["A","B"] become the text "A\nB".
            Text = IsList ?  string.Join("\n", item.Options.ToArray()): _item.DefaultValue;

            InitializeComponent();
        }

        public string Text
        {
            get { return (string) GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        public bool IsList
        {
            get { return (bool) GetValue(IsListProperty); }
            set { SetValue(IsListProperty, value); }
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            
            if (IsList)
            {
                _item.Options.Clear();
                // Blank lines are dropped and each line is trimmed, so the text "A\n\n B " yields
                // the options ["A","B"].
                var lines = Text.Split(new[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                _item.Options.AddRange(lines.Select(item=>item.Trim()));
            }
            else
            {
                _item.DefaultValue = Text;
            }
            
            // Callers opening the window with ShowDialog get true only from this path. Cancel and
            // the window's close button leave it unset.
            DialogResult = true;
            Close();
        }
    }
}
