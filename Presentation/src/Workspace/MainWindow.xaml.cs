/*
 * Code-behind for the main window that shows work progress on its taskbar button and hands dropped
 * data to DragDropCommand. DisplayProgress and HideProgress share the window's TaskbarItemInfo:
 * callers may update progress repeatedly, then clear it with HideProgress.
 */
using System;
using System.Windows;
using System.Windows.Shell;
using Global;
using Interfaces.Devices;
using Interfaces.Upgrade;
using Microsoft.Practices.Prism.Events;
using PA.Commands;
using Presentation.Workspace.Command;
using Presentation.Workspace.Widgets.StatusBar;
using Presentation.Workspace.Widgets.StatusBar.Indicator;
using Services.Logger;
using Services.Trace;
using ServicesProvider;
using Utils;


namespace Presentation.Workspace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }


        public void DisplayProgress(Int32 workDone, Int32 totalWork)
        {
            // A zero or negative total gives no usable fraction, so the taskbar shows an
            // indeterminate animation instead.
            if (totalWork > 0)
            {
                TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                // ProgressValue runs from 0 to 1, so workDone is read as a share of
                // totalWork: 40 of 100 gives 0.4.
                TaskbarItemInfo.ProgressValue = (double)workDone / totalWork;
            }
            else
            {
                TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
            }            
        }

		private void WindowDragEnter(object sender, DragEventArgs e)
		{
            // Only file drops get the copy cursor; any other data is refused.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void WindowDrop(object sender, DragEventArgs e)
		{
			// Failures are traced and logged here, so a bad drop doesn't escape the event handler.
			try
			{
                DragDropCommand command = new DragDropCommand(e);
                command.Run();
			}
			catch (Exception ex)
			{
                TraceService.Trace(TraceLevel.Info, "Failed to receive drag & drop: {0}", ex.Message);
                ServiceLog.Error(ex);
			}
		}

        public void HideProgress()
        {
            // None removes the taskbar progress indicator entirely.
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
		}
	}
}
