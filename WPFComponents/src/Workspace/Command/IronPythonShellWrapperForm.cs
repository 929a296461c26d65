using System;
using System.Windows.Forms.Integration;
using Common.Resources;
using WPFComponents.PythonShell;
using WPFComponents.Utils.MVVM;
using Components.AutoStrings;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Windows Forms window that hosts the WPF shell through an ElementHost, sized and captioned in
    /// its constructor.
    /// </summary>
    internal class IronPythonShellWrapperForm : AutoStringsForm
    {
        private PythonShellViewModel _viewModel;

        public PythonShellViewModel PythonShellViewModel
        {
            set
            {
                // Every assignment subscribes again and adds another host control, so this setter
                // is meant to be called once per form.
                _viewModel = value;

                _viewModel.OnProjectClosed += OnProjectClosed;

                var shell = new Shell(_viewModel);
                var host = new ElementHost
                                   {
                                       Child = shell,
                                       Dock = System.Windows.Forms.DockStyle.Fill
                                   };

                // The view model gets the dispatcher of the hosted WPF element, so it can marshal
                // its updates onto that element's thread.
                _viewModel.Dispatcher = shell.Dispatcher;

                Controls.Add(host);

                // The caption changes from the loading text set in the constructor to the shell
                // title only once the shell is hosted.
                Text = ResourceService.GetString("GlobalPythonShell");
            }
        }

        /// <summary>
        /// Closes the form in case the viewmodel has closed
        /// </summary>
        /// <param name="close">whether the form should be closed</param>
        private void OnProjectClosed(bool close)
        {
            // The handler unsubscribes itself on the first notification, so later project closures
            // reach only forms still listening.
            _viewModel.OnProjectClosed -= OnProjectClosed;
            if (close)
            {
                Close();
            }
        }

        public IronPythonShellWrapperForm()
        {
            Width = 800;
            Height = 600;
            Text = ResourceService.GetString("PresentationWorkspaceIronPythonLoadingShell");
            Icon = Properties.Resources.Cellphone;
        }

        /// <summary>
        /// Raises the <see cref="E:Activated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnActivated(EventArgs e)
        {
            Focus();
            base.OnActivated(e);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The shared view model is disposed together with the form, even though the command
            // keeps the same instance to hand to the next window.
            base.Dispose(disposing);

            if (disposing && _viewModel != null)
            {
                _viewModel.Dispose();
            }
        }
    }
}
