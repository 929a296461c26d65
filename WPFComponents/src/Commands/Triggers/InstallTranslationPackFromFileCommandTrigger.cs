using System.Windows.Forms;
using Common.Resources;
using Services.Messages;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Translation;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Installs a translation pack from a zip file the user picks; the file itself is kept.
    /// </summary>
    class InstallTranslationPackFromFileCommandTrigger : BaseCommandTrigger
    {
        public override void Execute(object parameter)
        {
            string fileName;
            using (var dialog = new OpenFileDialog { Filter = @"Translation pack (*.zip)|*.zip", CheckFileExists = true })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainOwner) != DialogResult.OK)
                {
                    return;
                }
                fileName = dialog.FileName;
            }

            if (!TranslationCommands.InstallPackage(fileName, false))
            {
                MessageService.Show(ResourceService.GetString("InstallTranslationsPackageUnknownError_MSG"), ResourceService.GetString("DownloadTranslationsWindowTitle_D"), MessageInput.Ok, MessageType.Error);
            }
        }
    }
}
