using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace WPFComponents.Interactive
{
    /// <summary>
    /// Provides functionality for displaying user interface controls, such as dialogs, prompts, and file selection dialogs.
    /// </summary> 
    public class Prompts : Interfaces.Services.IPromptsService
    {
        /// <summary>
        /// Gets the singleton instance of the <see cref="Prompts"/> service.
        /// </summary>
        public static Prompts Instance
        {
            get
            {
                // Created on first access; the private constructor makes this property the only
                // way to get an instance.
                return _instance ?? (_instance = new Prompts());
            }
        }
        static Prompts _instance;

        private Prompts()
        {
        }

        /// <summary>
        /// Displays a OpenFile dialog and returns the selected path.
        /// </summary>
        /// <param name="extensions">File extensions.</param>
        /// <returns>Item's path.</returns>
        public string OpenFile(System.Collections.Generic.IEnumerable<string> extensions)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            // Each extension gives one display/pattern pair, and the pairs are joined with '|'.
            // For "txt", "csv" the filter is "txt files (*.txt)|*.txt|csv files (*.csv)|*.csv". An
            // empty sequence gives an empty filter.
            openFileDialog.Filter = string.Join("|", extensions.Select(ext => string.Format("{0} files (*.{0})|*.{0}", ext)).ToArray());
            ShowDialogInternal(openFileDialog);
            // The dialog result is not checked. If the user cancels, FileName keeps its initial
            // empty value, so callers get an empty string.
            return openFileDialog.FileName;
        }

        /// <summary>
        /// Displays a open file dialog and returns the selected path.
        /// </summary>
        /// <param name="extensions">The file extensions.</param>
        /// <returns>The selected file path.</returns>
        public string OpenFile(params string[] extensions)
        {
            return OpenFile(extensions.ToList());
        }

        // <summary>
        // Displays a FolderBrowserDialog and returns the selected path.
        // </summary>
        // <returns>Item's path.</returns>
        public string SelectFolder()
        {
            return SelectFolder("");
        }

        /// <summary>
        /// Displays a FolderBrowserDialog and returns the selected path.
        /// </summary>
        /// <param name="start">A path, where folder browser displays items at first run.</param>
        /// <returns>Item's path.</returns>
        public string SelectFolder(string start)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = start;
            ShowDialogInternal(folderBrowserDialog);
            // If the user cancels, SelectedPath is left unchanged, so the caller gets back the
            // start path it passed in.
            return folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Displays a SaveFileDialog, and returns the user's choice of file name for the file to save. 
        /// </summary>
        /// <returns>Result's path.</returns>
        public string SaveFile()
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            ShowDialogInternal(dlg);
            // If the user cancels, FileName stays empty and this returns an empty string.
            return dlg.FileName;
        }

        /// <summary>
        /// Displays a MessageBox to show user.
        /// </summary>
        /// <param name="text">Text of message.</param>
        /// <param name="caption">Caption of message box.</param>
        public void ShowMessage(string text, string caption)
        {
            // Off the owning thread, the call is handed to SafeThreadCall with the same arguments.
            // The return stops this invocation from also showing the box.
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall<string, string>(ShowMessage, text, caption);
                return;
            }

            // Restores and activates the main window first, so the modal box is not left behind a
            // minimized or inactive owner.
            ActivatePAWindow();
            MessageBox.Show(Workspace.WorkspaceManager.MainWindowWin32, text, caption);
        }

        /// <summary>
        /// The dialog result is discarded; callers read the dialog's own properties after it
        /// closes.
        /// </summary>
        void ShowDialogInternal(System.Windows.Forms.CommonDialog dlg)
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall(ShowDialogInternal, dlg);
            }
            else
            {
                ActivatePAWindow();
                dlg.ShowDialog(Workspace.WorkspaceManager.MainWindowWin32);
            }
        }

        /// <summary>
        /// Displays a modal dialog window.
        /// </summary>
        /// <param name="frm">The form.</param>
        /// <returns>The dialog result.</returns>
        public static System.Windows.Forms.DialogResult ShowDialogForm(System.Windows.Forms.Form frm)
        {
            // Same marshalling pattern as ShowMessage, except the DialogResult is carried back to
            // the caller.
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                return Workspace.WorkspaceManager.SafeThreadFunction<System.Windows.Forms.Form, System.Windows.Forms.DialogResult>(ShowDialogForm, frm);
            }

            ActivatePAWindow();
            // The owner must be set before ShowDialog, so the form opens owned by the WPF main
            // window rather than by whichever window is active.
            SetOwner(frm, Workspace.WorkspaceManager.MainWindow);
            return frm.ShowDialog();
        }

        internal void ShowFormInternal(System.Windows.Forms.Form frm)
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                Workspace.WorkspaceManager.SafeThreadCall(ShowFormInternal, frm);
                return;
            }

            ActivatePAWindow();
            SetOwner(frm, Workspace.WorkspaceManager.MainWindow);
            frm.Show();
        }

        /// <summary>
        /// Construction and the configuring action both run inside SafeThreadFunction, the same
        /// path the Show methods use. The action has already run when the form is returned.
        /// </summary>
        internal TForm CreateForm<TForm>(Action<TForm> action) where TForm : System.Windows.Forms.Form, new()
        {
            Func<Action<TForm>, TForm> func = a =>
            {
                TForm form = new TForm();
                a.Invoke(form);
                return form;
            };

            return Workspace.WorkspaceManager.SafeThreadFunction(func, action);
        }

        /// <summary>
        /// Requests a string value from the user by displaying a dialog box that has a default value. 
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve</param>
        /// <returns>User's input string.</returns>
        public string GetString(string prompt)
        {
            return GetString(prompt, null);
        }

        /// <summary>
        /// Requests a string value from the user by displaying a dialog box that has a default value. 
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve</param>
        /// <param name="defaultValue">The value to initialize</param>
        /// <returns>User's input string.</returns>
        public string GetString(string prompt, string defaultValue)
        {
            // In console mode no dialog is shown and an empty string is returned, even when a
            // defaultValue was given.
            if (ServiceManager.Get<ApplicationService>().IsRunningInConsole)
            {
                return String.Empty;
            }

            GetStringBox box = CreateForm<GetStringBox>(b =>
                                                        {
                                                            // The caption is always the product name; the prompt
                                                            // only sets the body text.
                                                            b.Text = Common.Resources.ResourceService.GetString("GlobalProductName");
                                                            b.Description = prompt;
                                                            b.DefaultValue = defaultValue;
                                                        });
            ShowDialogForm(box);
            return box.Value;
        }

        /// <summary>
        /// Unlike the two-argument overload, prompt becomes the window caption and description the
        /// body text.
        /// </summary>
        public string GetString(string description, string prompt, string defaultValue)
        {
            if (ServiceManager.Get<ApplicationService>().IsRunningInConsole)
            {
                return String.Empty;
            }

            GetStringBox box = CreateForm<GetStringBox>(b =>
                                                        {
                                                            b.Text = prompt;
                                                            b.Description = description;
                                                            b.DefaultValue = defaultValue;
                                                        });
            ShowDialogForm(box);
            return box.Value;
        }

        /// <summary>
        /// Requests a long integer value from the user by displaying a dialog box that has a default value. 
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve</param>
        /// <returns>User's input long value.</returns>
        public long GetInteger(string prompt)
        {
            return GetInteger(prompt, 0);
        }

        /// <summary>
        /// Requests a long integer value from the user by displaying a dialog box that has a default value. 
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve</param>
        /// <param name="defaultValue">The value to initialize</param>
        /// <returns>User's input long value.</returns>
        public long GetInteger(string prompt, long defaultValue)
        {
            // In console mode this returns 0 no matter what defaultValue is.
            if (ServiceManager.Get<ApplicationService>().IsRunningInConsole)
            {
                return 0;
            }

            GetLongBox box = CreateForm<GetLongBox>(b =>
                                                    {
                                                        b.Description = prompt;
                                                        b.Text = prompt;
                                                        b.DefaultValue = defaultValue;
                                                    });
            ShowDialogForm(box);
            return box.Value;
        }

        /// <summary>
        /// Requests view for DateTime from the user.
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve.</param>
        /// <returns>User's input value.</returns>
        public DateTime GetDateTime(string prompt)
        {
            // DateTime.Today is the local date at midnight, so the default has no time part.
            return GetDateTime(prompt, DateTime.Today);
        }

        /// <summary>
        /// Requests view for DateTime from the user.
        /// </summary>
        /// <param name="prompt">Prompt text to display for value to retrieve.</param>
        /// <param name="defaultValue">The value to initialize.</param>
        /// <returns>User's input value.</returns>
        public DateTime GetDateTime(string prompt, DateTime defaultValue)
        {
            if (ServiceManager.Get<ApplicationService>().IsRunningInConsole)
            {
                // In console mode this returns DateTime.MinValue, not defaultValue.
                return DateTime.MinValue;
            }

            var box = CreateForm<GetDateBox>(b =>
                                             {
                                                 b.Description = prompt;
                                                 b.Text = prompt;
                                                 b.DefaultValue = defaultValue;
                                             });
            ShowDialogForm(box);
            return box.Value;
        }

        /// <summary>
        /// Sets the owner of the Windows forms popus.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="owner">The owner.</param>
        public static void SetOwner(System.Windows.Forms.Form form, Window owner)
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the owner's native window exists.
            WindowInteropHelper wih = new WindowInteropHelper(owner);
            // A 4-byte IntPtr means a 32-bit process. There user32 exports SetWindowLong;
            // SetWindowLongPtr is an export only in 64-bit user32.
            if (IntPtr.Size == 4)
            {
                // Reading form.Handle creates the form's native window if it does not exist yet.
                // HandleRef keeps the form reachable for the length of the call.
                SetWindowLong32(new HandleRef(form, form.Handle), GWLP_HWNDPARENT, wih.Handle.ToInt32());
            }
            else
            {
                SetWindowLong64(new HandleRef(form, form.Handle), GWLP_HWNDPARENT, wih.Handle.ToInt32());
            }
        }

        /// <summary>
        /// Activate is called before the restore, so a minimized main window is both focused and
        /// brought back to normal size.
        /// </summary>
        public static void ActivatePAWindow()
        {
            Workspace.WorkspaceManager.MainWindow.Activate();
            if (Workspace.WorkspaceManager.MainWindow.WindowState == WindowState.Minimized)
            {
                Workspace.WorkspaceManager.MainWindow.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// The window-long index for the owner window. Changing it through SetWindowLong sets the
        /// owner, not the child parent.
        /// </summary>
        const Int32 GWLP_HWNDPARENT = -8;

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
        static extern IntPtr SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
        static extern IntPtr SetWindowLong64(HandleRef hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Returns the key only when the dialog closes with true. A false or null result, such as a
        /// cancel or a close box, gives string.Empty.
        /// </summary>
        public string BBGetBackupKey()
        {
            if (Workspace.WorkspaceManager.InvokeRequired)
            {
                return Workspace.WorkspaceManager.SafeThreadFunction<string>(BBGetBackupKey);
            }

            var window = Workspace.WorkspaceManager.CreateWindow<BBKeyRetrievalWindow>();
            var model = new BBKeyRetrievalViewModel();
            window.DataContext = model;
            // Blocks until the window closes. The model is read afterwards, so it must stay the
            // window's DataContext for the whole dialog.
            bool? dialogResult = window.ShowDialog();

            return dialogResult.GetValueOrDefault(false) ? model.BackupKey : string.Empty;
        }
    }
}
