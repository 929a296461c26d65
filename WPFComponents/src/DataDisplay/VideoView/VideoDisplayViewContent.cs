/*
 * Hosts a Windows Forms media control inside WPF. The constructor fills the host with the control,
 * with its context menu turned off, and SetVideo passes a file path to the control's SetUrl.
 */
using Zalvetor.ActiveX.WmpAxLib;
using Common.Resources;
using System.Windows.Forms.Integration;
using WPFComponents.Core;
using WPFComponents.Utils;

namespace WPFComponents.DataDisplay.VideoView
{
    internal class VideoDisplayViewContent : AbstractViewContent<VideoDisplayController>
    {
        private readonly WindowsFormsHost _windowsFormsHost;
        private readonly WmpControl _control;

        public VideoDisplayViewContent()
        {
            this.Title = ResourceService.GetString("ClientDataDisplayVideoDataDisplayVideoView");

            _control = new WmpControl
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                EnableContextMenu = false,                
            };

            _windowsFormsHost = new WindowsFormsHost
            {
                Child = _control
            };

            Content = _windowsFormsHost;
        }

        internal void SetVideo(string path)
        {
            _control.SetUrl(path);
        }

        /// <summary>
        /// When disposing, releases the host and runs the host helper on it; the base is called in
        /// both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();

                DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
            }

            base.Dispose(disposing);
        }
    }
}
