using System.Windows;

namespace WPFComponents.Debugger
{
    /// <summary>
    /// The script debugger: the script with its current line selected, the step commands and the
    /// variables of the running script. Its DataContext is a PythonDebuggerViewModel.
    /// </summary>
    public partial class PythonDebuggerWindow : Window
    {
        public PythonDebuggerWindow()
        {
            InitializeComponent();
        }
    }
}
