/*
 * Hosts a WPF report configurator inside a WinForms dialog and turns its completion into the
 * dialog result. The constructor keeps the report set, builds the view model from it, wires the
 * view model's Complete and OpenSettings events and places the configurator view in the element
 * host. Callers read Report from the view model, which is still held after closing. Closing
 * unregisters the view model, detaches both handlers and disposes the set, so the window owns the
 * set it was given.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Presentation.Workspace.Command;
using ReportBase.ReportSet;
using WPFComponents.Reports;
using WPFComponents.Utils.MVVM;
using Report = ReportBase.Report;

namespace Presentation.Reports
{
    public class ReportWindow : Components.AutoStrings.AutoStringsForm
    {
        private System.ComponentModel.IContainer components = null;
        private ElementHost wpfHost;
        private ReportConfiguratorViewModel _reportConfiguratorViewModel;
        private Set _set;
     
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportWindow));
            this.wpfHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // wpfHost
            // 
            this.wpfHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpfHost.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.wpfHost.Location = new System.Drawing.Point(0, 0);
            this.wpfHost.Name = "wpfHost";
            this.wpfHost.Size = new System.Drawing.Size(723, 689);
            this.wpfHost.TabIndex = 0;
            this.wpfHost.Text = "wpfHost";
            this.wpfHost.Child = null;
            // 
            // ReportWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 689);
            this.Controls.Add(this.wpfHost);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ReportWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Generate Report";
            this.ResumeLayout(false);

        }
        
        public ReportWindow(Set reportSet)
        {
            _set = reportSet;
            // This must run before the host's Child is set, because wpfHost is created here and is
            // null until then.
            InitializeComponent();

            _reportConfiguratorViewModel = new ReportConfiguratorViewModel(reportSet);
            _reportConfiguratorViewModel.Complete += ConfiguratorOnComplete;
            _reportConfiguratorViewModel.OpenSettings += ConfiguratorOnOpenSettings;
            wpfHost.Child = new ReportConfigurator(_reportConfiguratorViewModel);
        }

        public Report Report
        {
            get { return _reportConfiguratorViewModel.Report; }
        }

        /// <summary>
        /// Static because it uses no window state; each request builds a new settings command for
        /// the named page and runs it.
        /// </summary>
        private static void ConfiguratorOnOpenSettings(string settingName)
        {
            var command = new ShowSettingsCommand{ PageName = settingName } ;
            command.Run();
        }

        private void ConfiguratorOnComplete(object sender, ReportConfiguratorViewModel.ReportConfiguratorEventArgs args)
        {
            // A completed configuration maps to OK and anything else to Cancel; Close then runs
            // the OnClosing cleanup.
            DialogResult = args.Completed ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            _reportConfiguratorViewModel.UnRegister();
            _reportConfiguratorViewModel.Complete -= ConfiguratorOnComplete;
            _reportConfiguratorViewModel.OpenSettings -= ConfiguratorOnOpenSettings;
            // The set passed to the constructor is disposed here, so callers must not use it after
            // the dialog closes.
            _set.Dispose();
            _set = null;
            base.OnClosing(e);
        }
    }
}
