using System.Diagnostics;
using System.IO;
using Common.Resources;
using Services.Application;
using Services.Messages;
using WPFComponents.Commands.Triggers.Base;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Starts the BlackBerry backup key retriever that ships next to the program; when it is not
    /// there, the user is told. Not run by the reader.
    /// </summary>
    class OpenBBBackupKeyRetrieverTrigger : BaseCommandTrigger
    {
        internal const string RetrieverProgram = "BBBackupKeyRetriever.exe";

        public OpenBBBackupKeyRetrieverTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            var programPath = Path.Combine(ApplicationService.RunPath, RetrieverProgram);
            if (!File.Exists(programPath))
            {
                MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorHelp", programPath),
                                    ResourceService.GetString("OpenBBBackupKeyRetrieverCommandTitle"), MessageInput.Ok, MessageType.Warning);
                return;
            }
            Process.Start(programPath);
        }
    }
}
