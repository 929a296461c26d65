/*
 * Lets the application receive requests over WCF to open a dump file or the iOS browser command,
 * and brings the main window to the front for each request. ServiceBehavior with
 * InstanceContextMode.Single makes WCF serve every call from one shared instance. Each public
 * method queues its work on the main window's dispatcher with BeginInvoke and returns without
 * waiting for it.
 */
using System;
using System.ServiceModel;
using System.Windows;
using Common.Resources;
using Common.WCF.Interfaces;
using Logic.Services.FileLoad;
using Presentation.Services.DeviceConnectivity;
using Presentation.Workspace;
using Presentation.Workspace.Command;
using Presentation.Services.UILocalization;
using Services.Configuration;
using Services.Messages;
using Services.Trace;

namespace Presentation.Services.ListenerService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class IOSListener : IAppleDeviceDumpUtilityMessages
    {
        protected Guid _loaderguid;
        protected readonly bool _advanced;

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern int SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Does nothing when the process has no main window handle. A minimized window is first set
		/// to Maximized so that the foreground call can show it.
		/// </summary>
		private static void FocusProcesWindow()
		{
			var handle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			if (handle != IntPtr.Zero)
			{
				if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
				{
					Application.Current.MainWindow.WindowState = WindowState.Maximized;
				}
				SetForegroundWindow(handle);
			}
		}

		public void OpenDumpInAnalyzer(string ufedFile)
		{
			// FileLoadService picks a loader for the file. The file opens only when a loader is
			// found; otherwise the user sees an unsupported-file message.
			WorkspaceManager.MainWindow.Dispatcher.BeginInvoke(new System.Action((() =>
			{
				FocusProcesWindow();
				var loaderDescriptor = FileLoadService.GetLoaderDescriptor(ufedFile);
				if (loaderDescriptor != null)
				{
					new OpenFileCommand(ufedFile, loaderDescriptor.Guid).Run();
				}
				else
				{
					MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile",ufedFile), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
				}
				FocusProcesWindow();
				WorkspaceManager.MainWindow.Focus();
			})));
		}

		public void OpeniOSMenuInAnalyzer()
		{
			WorkspaceManager.MainWindow.Dispatcher.BeginInvoke(new System.Action((() =>
			{
				WorkspaceManager.MainWindow.Focus();
				var mi4QuickCmd = new iOSBrowserCommand();

				// The command runs only when its status check reports Default.
				if (iOSBrowserCommand.UpdateCommandStatusAppleDeviceDumpUtility(null) == CommandStatus.Default)
				{
					mi4QuickCmd.Run();
				}
			})));
		}
    }

}
