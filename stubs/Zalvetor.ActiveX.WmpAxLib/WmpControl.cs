// Stand-in for the program's ActiveX media player wrapper, written for this project from the calls
// its parts make: it shows which media is loaded and opens it in the system's player on request.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Zalvetor.ActiveX.WmpAxLib
{
    /// <summary>
    /// Media player panel: SetUrl loads a media file or address, whose name is shown with a button
    /// that plays it in the system's player. EnableContextMenu turns the panel's menu (with the
    /// same play command) on or off.
    /// </summary>
    public class WmpControl : UserControl
    {
        private readonly Label _label;
        private readonly Button _playButton;
        private readonly ContextMenuStrip _contextMenu;
        private string _url;

        public WmpControl()
        {
            _label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            _playButton = new Button { Dock = DockStyle.Bottom, Text = "Play", Enabled = false };
            _playButton.Click += (sender, e) => Play();

            _contextMenu = new ContextMenuStrip();
            _contextMenu.Items.Add("Play", null, (sender, e) => Play());

            Controls.Add(_label);
            Controls.Add(_playButton);
            ContextMenuStrip = _contextMenu;
        }

        public bool EnableContextMenu
        {
            get { return ContextMenuStrip != null; }
            set { ContextMenuStrip = value ? _contextMenu : null; }
        }

        public void SetUrl(string url)
        {
            _url = url;
            _label.Text = string.IsNullOrEmpty(url) ? string.Empty : Path.GetFileName(url);
            _playButton.Enabled = !string.IsNullOrEmpty(url);
        }

        private void Play()
        {
            if (!string.IsNullOrEmpty(_url))
            {
                Process.Start(_url);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
