using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Interfaces.Services;
using Presentation.Workspace;
using Services.Application;
using Form = System.Windows.Forms.Form;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Presentation.Interactive
{
    public class Prompts : IPromptsService
    {
        private Prompts()
        {
        }

        public static readonly Prompts Instance = new Prompts();

        public string OpenFile(IEnumerable<string> extensions)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = string.Join("|", extensions.Select(ext => string.Format("{0} files (*.{0})|*.{0}", ext)).ToArray());
            ShowDialogInternal(dlg);
            return dlg.FileName;
        }

        public string OpenFile(params string[] extensions)
        {
            return OpenFile(extensions.ToList<string>());
        }

        public string SelectFolder()
        {
            return SelectFolder("");
        }

        public string SelectFolder(string start)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = start;
            ShowDialogInternal(dlg);
            return dlg.SelectedPath;
        }

        public string SaveFile()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            ShowDialogInternal(dlg);
            //return the name of the target.
            return dlg.FileName;
        }

        public void ShowMessage(string text, string caption)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<string, string>(ShowMessage, text, caption);
                return;
            }

            MessageBox.Show(text, caption);
        }

        private void ShowDialogInternal(CommonDialog dlg)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(ShowDialogInternal, dlg);
                return;
            }

            dlg.ShowDialog(WorkspaceManager.MainWindowWin32);
        }

        internal DialogResult ShowDialogFormInternal(Form frm)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction(ShowDialogFormInternal, frm);
            }

            SetOwner(frm, WorkspaceManager.MainWindow);

            return frm.ShowDialog();
        }

        internal void ShowFormInternal(Form frm)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(ShowFormInternal, frm);
                return;
            }

            SetOwner(frm, WorkspaceManager.MainWindow);

            frm.Show();
        }

        internal TForm CreateForm<TForm>(Action<TForm> action) where TForm : Form, new()
        {
            return WorkspaceManager.SafeThreadFunction(a =>
            {
                TForm form = new TForm();
                a(form);
                return form;
            }, action);
        }

        public string GetString(string prompt)
        {
            return GetString(prompt, null);
        }

        public string GetString(string prompt, string defaultValue)
        {
            var appService = ServiceManager.Get<ApplicationService>();
            if (appService.IsRunningInConsole)
                return string.Empty;

            var frm = CreateForm<GetStringBox>(b =>
            {
                b.Text = ResourceService.GetString("GlobalProductName");
                b.Description = prompt;
                b.DefaultValue = defaultValue;
                b.ShowIcon = true;
                b.Icon = Properties.Resources.Cellphone;
            });

            ShowDialogFormInternal(frm);

            return frm.Value;
        }

        public string GetString(string description, string prompt, string defaultValue)
        {
            var appService = ServiceManager.Get<ApplicationService>();
            if (appService.IsRunningInConsole)
                return string.Empty;

            var frm = CreateForm<GetStringBox>(b =>
            {
                b.Text = prompt;
                b.Description = description;
                b.DefaultValue = defaultValue;
            });

            ShowDialogFormInternal(frm);

            return frm.Value;
        }

        public long GetInteger(string prompt)
        {
            return GetInteger(prompt, 0);
        }

        public long GetInteger(string prompt, long defaultValue)
        {
            var appService = ServiceManager.Get<ApplicationService>();
            if (appService.IsRunningInConsole)
                return default(long);

            var frm = CreateForm<GetLongBox>(b =>
                {
                    b.Description = prompt;
                    b.Text = prompt;
                    b.DefaultValue = defaultValue;
                });

            ShowDialogFormInternal(frm);

            return frm.Value;
        }

        public DateTime GetDateTime(string prompt)
        {
            return GetDateTime(prompt, DateTime.Today);
        }

        public DateTime GetDateTime(string prompt, DateTime defaultValue)
        {
            var appService = ServiceManager.Get<ApplicationService>();
            if (appService.IsRunningInConsole)
                return default(DateTime);

            var frm = CreateForm<GetDateBox>(b =>
            {
                b.Description = prompt;
                b.Text = prompt;
                b.DefaultValue = defaultValue;
            });

            ShowDialogFormInternal(frm);

            return frm.Value;
        }

        public static void SetOwner(Form form, Window owner)
        {
            WindowInteropHelper wih = new WindowInteropHelper(owner);

            if (IntPtr.Size == 4)
            {
                SetWindowLong32(new HandleRef(form, form.Handle), (int)-8, (int)wih.Handle.ToInt32());
            }
            else
            {
                SetWindowLong64(new HandleRef(form, form.Handle), (int)-8, (int)wih.Handle.ToInt32());
            }
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
        static extern IntPtr SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
        static extern IntPtr SetWindowLong64(HandleRef hWnd, int nIndex, int dwNewLong);
    }
}
