/*
 * Asks for a destination through a shared save dialog, prefilled with a sanitized title taken two
 * work-item levels up, then copies the controller's whole data stream into the chosen file.
 */
using System.IO;
using System.Windows.Forms;
using Utils.Streams;
using WPFComponents.Core;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class SaveCommand : Core.ICommand
    {
        readonly HexDataViewController _controller;
        /// <summary>
        /// Static, so one dialog instance is shared by every SaveCommand.
        /// </summary>
        static readonly FileDialog _dlg = new SaveFileDialog();

        public SaveCommand(HexDataViewController controller)
        {
            _controller = controller;
        }

        public void Run()
        {
            // With no data there is nothing to save and no dialog is shown.
            if (_controller.Data == null)
                return;

            string filename = string.Empty;
            // The title comes from the work item's own work item; if either level is not an
            // IViewContent the name stays empty.
            if (_controller.ViewContent.WorkItem is IViewContent) 
            {
                var p = _controller.ViewContent.WorkItem as IViewContent;
                if (p.WorkItem is IViewContent)
                    filename = (p.WorkItem as IViewContent).Title;
            }

            // Each invalid file-name character becomes '_', e.g. "a/b:c" turns into "a_b_c".
            foreach (char c in Path.GetInvalidFileNameChars()) filename = filename.Replace(c, '_');
            _dlg.FileName = filename;
            if (_dlg.ShowDialog() == DialogResult.OK)
            {
                // FileMode.Create overwrites an existing file; FileShare.Read lets others read it
                // while it is written.
                using (var destStream = new FileStream(_dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                    _controller.Data.CopyToStream(destStream);
            }
        }
    }
}
