/*
 * Runs the shared save flow for hex commands. Run builds a default name from the title two
 * work-item levels up and lets subclasses reshape it through GetCustomFileName. It then strips
 * invalid characters, shows a save dialog and passes the chosen path to the subclass's
 * SaveInternal. Any exception from SaveInternal is traced and logged rather than rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Services.Logger;
using Services.Trace;
using WPFComponents.Core;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    abstract class SaveCommandBase : Core.ICommand
    {
        /// <summary>
        /// Static, so every subclass instance shares one dialog.
        /// </summary>
        static readonly FileDialog _dlg = new SaveFileDialog();

        protected SaveCommandBase(HexDataViewController controller)
        {
            HexDataViewController = controller;
        }

        public void Run()
        {
            string filename = string.Empty;
            if (HexDataViewController.ViewContent.WorkItem is IViewContent)
            {
                var p = HexDataViewController.ViewContent.WorkItem as IViewContent;
                // GetCustomFileName runs only when both levels are IViewContent; otherwise the
                // suggested name stays empty.
                if (p.WorkItem is IViewContent)
                    filename = GetCustomFileName((p.WorkItem as IViewContent).Title);
            }

            // Cleaning happens after customization, so names built by subclasses are cleaned as
            // well.
            foreach (char c in Path.GetInvalidFileNameChars()) filename = filename.Replace(c, '_');
            _dlg.FileName = filename;
            if (_dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    SaveInternal(_dlg.FileName);
                }
                catch (Exception ex)
                {
                    // The message shows the suggested name, not the path the user picked.
                    TraceService.Trace(TraceLevel.Error,
                        string.Format("An error occured while trying to save hex data to {0} : {1}", filename, ex.Message));
                    ServiceLog.Error(ex);
                }
            }
        }

        protected abstract void SaveInternal(string path);

        /// <summary>
        /// By default the title is kept unchanged; overrides may add details such as a range.
        /// </summary>
        protected virtual string GetCustomFileName(string name)
        {
            return name;
        }

        protected HexDataViewController HexDataViewController { get; private set; }
    }
}
