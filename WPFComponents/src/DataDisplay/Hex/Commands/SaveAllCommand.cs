/*
 * Saves the controller's whole data stream to the chosen path through the save-progress service;
 * the base class supplies the dialog, file naming and error handling.
 */
using System.Windows.Forms;
using Services.Logger;
using Services.Trace;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.Services.SaveStreamProgressService;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    class SaveAllCommand : SaveCommandBase
    {
        public SaveAllCommand(HexDataViewController controller) : base(controller)
        {
        }

        protected override void SaveInternal(string path)
        {
            // The entire stream is passed, with no offset or length applied.
            SaveStreamProgressService.SaveStreamData(HexDataViewController.Data, path);
        }
    }
}
