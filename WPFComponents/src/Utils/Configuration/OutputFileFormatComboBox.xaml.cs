/*
 * Wraps an output file format picker in a user control whose OutputFileFormat Value binds two-way
 * by default, so a parent can bind its format setting without naming a binding mode.
 */
using System.Windows;
using System.Windows.Controls;
using ReportBase;

namespace WPFComponents.Utils.Configuration
{
    public partial class OutputFileFormatComboBox : UserControl
    {
        /// <summary>
        /// Defaults to the enum's zero value and has no change or coerce callback, so any value is
        /// stored as given.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(OutputFileFormat), typeof(OutputFileFormatComboBox), new FrameworkPropertyMetadata(default(OutputFileFormat),FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, null));
        
        /// <summary>
        /// .C'tor.
        /// </summary>
        public OutputFileFormatComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enum value of the parent data.
        /// </summary>
        public OutputFileFormat Value
        {
            get { return (OutputFileFormat)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
