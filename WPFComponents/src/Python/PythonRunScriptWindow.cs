/*
 * Shows a modal window while a Python script runs on a background thread, and closes it when the
 * run ends or the user presses the button. RunScript starts the worker and then blocks in
 * ShowDialog. The worker runs the script through a PythonDataPlugin and then cleans the data
 * store. Its finally block sends Close back to the window's thread, while the button handler
 * aborts the worker and closes the window directly.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Data;
using Logic.Plugins;
using Logic.Services.Plugins;
using Plugins;
using Services.Logger;
using Services.Python;
using Services.Trace;

namespace WPFComponents.Python
{
    /// <summary>
    /// Interaction logic for PythonRunScriptWindow.xaml
    /// </summary>
    public partial class PythonRunScriptWindow : Window
    {
        /// <summary>
        /// Worker created by RunScript and aborted by ButtonClick.
        /// </summary>
        private Thread _thread;

        public PythonRunScriptWindow()
        {
            InitializeComponent();
        }

        public void RunScript(ProjectState state, string fileName, bool debug)
        {
            _thread = new Thread(() =>
            {
                try
                {
                    Thread.Sleep(500);
                    try
                    {
                        var plugin = new PythonDataPlugin(fileName, debug, PythonDataPlugin.RunMode.Script, ScriptExecutionSource.RunScript);
                        plugin.Init(state.DataStore, new Data.Core.Parameters(), new Data.Core.Environment());
                        // The using block disposes the wrapper even when RunScript throws.
                        using (var scriptWrapper = plugin.Debug())
                        {
                            scriptWrapper.RunScript(fileName);
                        }
                        // Reached only when the script ran without throwing.
                        GarbageCleanerPlugin.Run(state.DataStore);
                    }
                    catch (ThreadAbortException)
                    {
                        // ignore
                    }
                    catch (Exception e)
                    {
                        TraceService.Trace(TraceLevel.Error, string.Format("Failed to run script '{0}' ({1})", fileName, e.Message));
                    }
                }
                finally
                {
                    // Close must run on the window's thread, so it is marshalled through the
                    // Dispatcher; being in finally, it runs after success, failure or abort alike.
                    Dispatcher.Invoke(new Action(Close), null);
                }
            });
            _thread.Start();
            // Blocks the caller until one of the Close calls ends the dialog.
            ShowDialog();
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Abort raises ThreadAbortException in the worker, which the worker swallows while
                // its finally still runs; any exception from Abort itself is ignored here.
                _thread.Abort();
            }
            catch
            {
                // ignore
            }
            Close();
        }
    }
}
