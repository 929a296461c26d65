/*
 * Code-behind for the variable watcher control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace WPFComponents.Debugger.Watcher
{
    /// <summary>
    /// Interaction logic for PythonDebuggerWatcher.xaml
    /// </summary>
    public partial class PythonDebuggerWatcher : UserControl
    {
        public PythonDebuggerWatcher()
        {
            InitializeComponent();
        }
    }
}
