/*
 * Opens a PDF manual through the shell. Run sets the working directory to the assembly path and
 * picks a file name. It shows an error and stops if that file does not exist, and otherwise starts
 * it with Process.Start. A Win32Exception from the start is shown together with its message.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Resources;
using System.ComponentModel;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Presentation.Core;
using Services.Messages;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Services.Application;
using Utils.IO;

namespace Presentation.Workspace.Command
{
    public class HelpCommand : ICommand
    {
        private const string PA_MANUAL_FILENAME = "UFEDPhysicalAnalyzer_Manual.pdf";
        private const string LA_MANUAL_FILENAME = "UFEDLogicalAnalyzer_Manual.pdf";
        const string READER_MANUAL_FILENAME = "UFEDReader_Manual.pdf";

        public const string PYTHON_MANUAL_FILENAME = "Using the Python Shell.pdf";
        public const string IOS_MANUAL_FILENAME = "iOS_User_Manual.pdf";
        string _fileName;

        public HelpCommand() {}

        public HelpCommand(string fileName)
        {
            _fileName = fileName;
        }

        public void Run()
        {
            try
            {
                // Relative manual names resolve against the working directory, so this has to come
                // before File.Exists and Process.Start.
                DirectoryUtil.SetCurrentDirectoryToAssemblyPath();

                // A name given to the constructor wins. Otherwise a license allowing "IsPhysical"
                // gets PA_MANUAL_FILENAME, and a non-reader application gets LA_MANUAL_FILENAME. A
                // reader application gets its manual extracted from resources. The choice is kept
                // in _fileName, so later runs of this instance skip the selection.
                if (_fileName == null)
                {
                    if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical"))
                        _fileName = PA_MANUAL_FILENAME;
                    else if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
                        _fileName = LA_MANUAL_FILENAME;
                    else
                    {
                        ResourceManager rm     = new ResourceManager("UFEDReader.Properties.Resources", Assembly.GetEntryAssembly());
                        // The resource key is the manual name without extension, with dots turned
                        // into underscores; the bytes are written to the temp folder so the shell
                        // has a real file to open.
                        byte[] completeManual = ((byte[])(rm.GetObject(Path.GetFileNameWithoutExtension(READER_MANUAL_FILENAME).Replace(".", "_"))));
                        _fileName = Path.Combine(Path.GetTempPath(), READER_MANUAL_FILENAME);
                        File.WriteAllBytes(_fileName, completeManual);
                    }
                }

                if (!File.Exists(_fileName))
                {
                    MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorHelp", _fileName),
                                        ResourceService.GetString("ClientWorkspaceCommandErrorHelpTitle"), MessageInput.Ok, MessageType.Error);
                    return;
                }

                Process.Start(_fileName);
            }

            catch (Win32Exception e)
            {
                // The inner Format joins the localized text with the exception message; the outer
                // Format then fills _fileName into that combined text.
                MessageService.Show(string.Format(string.Format("{0}\r\n\r\nFull error details:{1}", ResourceService.GetString("ClientWorkspaceCommandErrorHelp2"), e.Message), _fileName),
                                     ResourceService.GetString("ClientWorkspaceCommandErrorHelpTitle2"),
                                     MessageInput.Ok, MessageType.Error);
            }
        }
    }
}
