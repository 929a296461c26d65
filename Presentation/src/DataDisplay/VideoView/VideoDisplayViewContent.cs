/*
 * Hosts a Windows Forms media player control inside WPF through a WindowsFormsHost, with a title
 * taken from resources. SetVideo passes a path straight to the control's SetUrl.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using Zalvetor.ActiveX.WmpAxLib;
using Common.Resources;
using Presentation.Core;
using WPFComponents.Utils;

namespace Presentation.DataDisplay.VideoView
{
    internal class VideoDisplayViewContent : AbstractViewContent<VideoDisplayController>
    {
        readonly WindowsFormsHost _windowsFormsHost;
        readonly WmpControl _control;

        public VideoDisplayViewContent()
        {
            Title = ResourceService.GetString("ClientDataDisplayVideoDataDisplayVideoView");
            // Fill docking makes the player take up the host's whole area, and its context menu is
            // turned off.
            _control = new WmpControl
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                EnableContextMenu = false
            };
            _windowsFormsHost = new WindowsFormsHost { Child = _control };
            Content = _windowsFormsHost;
        }

        internal void SetVideo(string path)
        {
            _control.SetUrl(path);
        }

        /// <summary>
        /// When disposing, the host is disposed and then passed to DisposeHelper before the base
        /// disposal runs; the player control is not disposed directly here.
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
