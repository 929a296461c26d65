/*
 * Listens for messages from other processes that carry a file path, and opens that file in this
 * application. Initialize starts one background worker the first time it is called. The worker
 * loops forever, reading each message from a named process mailbox. When the message text names an
 * existing file, it brings the main window to the front and opens the file with the matching
 * loader, or reports the file as unsupported.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Common.Resources;
using Data;
using Logic.Services.FileLoad;
using WPFComponents.Workspace.Command;
using Services.Configuration.Interprocess;
using Services.Logger;
using ThreadMessaging;

namespace WPFComponents.Services.ListenerService
{
    public static class PACrossProcessListener
    {
        private static Thread _worker;

        private static bool _isInitialized;

        // PInvoke Win32 calls
        [DllImport("user32.dll")]
        static extern int SetForegroundWindow(IntPtr hWnd);

        public static void Initialize()
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
                // A background thread does not keep the process alive on exit. The single-threaded
                // apartment is set because Open shows WPF UI from this thread.
                _worker = new Thread(Listen) { IsBackground = true, Name = "PACrossProcessListener.Worker" };
                _worker.SetApartmentState(ApartmentState.STA);
                _worker.Start();
            }
        }

        private static void Listen()
        {
            while (true)
            {
                // A new mailbox object is created for every message that is read.
                IMailBox mailbox = new ProcessMailBox("UFEDPhysicalMailBox", 1024);

                InterProcessMessage message = (InterProcessMessage)mailbox.Content;
                if (!String.IsNullOrEmpty(message.Text))
                {

                    // Empty text, or a path with no existing file, is ignored and the loop
                    // continues.
                    if (File.Exists(message.Text))
                    {
                        Open(message.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Kept apart from Listen, so that the mailbox loop runs where the WPF assemblies are missing.
        /// </summary>
        private static void Open(String filePath)
        {
            FocusProcesWindow();

            FileLoaderDescriptor loaderDescriptor = FileLoadService.GetLoaderDescriptor(filePath);

            if (loaderDescriptor != null)
            {
                new OpenFileCommand(filePath, loaderDescriptor.Guid).Run();
            }
            else
            {
                System.Windows.MessageBox.Show(
                    ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", filePath),
                    ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
            }
        }

        private static void FocusProcesWindow()
        {
            // MainWindowHandle is IntPtr.Zero when the process has no main window; in that case
            // nothing is brought forward.
            IntPtr appWin = Process.GetCurrentProcess().MainWindowHandle;

            if (appWin != IntPtr.Zero)
            {
                SetForegroundWindow(appWin);
            }
        }
    }
}
