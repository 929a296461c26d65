/*
 * Code-behind for a XAML-defined view; it adds nothing beyond a constructor that loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using IronPython.Runtime;
using MessageBox = System.Windows.MessageBox;

namespace Presentation.Debugger.Watcher
{
    /// <summary>
    /// Interaction logic for PythonDebuggerWatcher.xaml
    /// </summary>
    public partial class PythonDebuggerWatcher
    {
        public PythonDebuggerWatcher()
        {
            // Builds the elements declared in the markup; later constructor code must follow this
            // call.
            InitializeComponent();
        }
    }
}
