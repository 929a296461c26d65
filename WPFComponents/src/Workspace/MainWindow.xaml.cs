/*
 * Code-behind for the main window: it shows progress on the taskbar button through TaskbarItemInfo
 * and accepts files dropped onto the window, handing them to DragDropCommand. Failures while
 * handling a drop are traced and logged, not passed on to WPF.
 */
using System.Windows;

using Services.Trace;

using WPFComponents.Core;
using WPFComponents.Services;

using Common.Resources;
using WPFComponents.Workspace.Command;


using System;
using Logic.Services.Project;
using Infrastructure.Events.Project;
using Microsoft.Practices.Prism.Regions;


using System.Windows.Shell;
using Services.UILocalization;
using Services.Logger;
using System.Windows.Interop;
using WPFComponents.Utils;
using Logic.Services.RecentFiles;

namespace WPFComponents.Workspace
{ 
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        public void DisplayProgress(int workDone, int totalWork)
        {
            // A total of zero or less means the amount of work is unknown, so the taskbar shows an
            // indeterminate bar instead of a value.
            if (totalWork > 0)
            {
                TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                // The shown fraction is workDone divided by 100, so workDone 40 gives 0.4, a bar
                // 40 percent full.
                TaskbarItemInfo.ProgressValue = (double)workDone / 100;
            }
            else
            {
                TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
            }
        }

        private void WindowDragEnter(object sender, DragEventArgs e)
        {
            // Only file drops show the copy cursor; any other dragged data is refused.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void WindowDrop(object sender, DragEventArgs e)
        {
            try
            {
                var cmd = new DragDropCommand(e);
                cmd.Run();
            }
            catch (Exception exception)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to receive drag & drop: {0}", exception.Message);
                ServiceLog.Error(exception);
            }
        }

        public void HideProgress()
        {
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
        }

    }
}
