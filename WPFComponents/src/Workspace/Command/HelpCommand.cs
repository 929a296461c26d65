/*
 * Opens a PDF manual with the shell's default handler. When no file name was given, the license
 * feature "IsPhysical" and the reader mode of the workspace decide which manual is used, and in
 * reader mode the PDF is read from the entry assembly's resources and written to the temp folder
 * first. A missing file produces an error message, and a Win32Exception from starting the process
 * is only logged.
 */
namespace WPFComponents.Workspace.Command
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using Common.Resources;
    using Zalvetor.Common.Services.Infrastructure;
    using Zalvetor.Common.Services.Interfaces.Licensing;
    using global::Services.Messages;
    using global::Utils.IO;

    /// <summary>
    /// A <see cref="Core.ICommand"/> that is executed when the user chooses to Open the user manual in the manuals department(typically from the main menu strip).
    /// </summary>
    public class HelpCommand : Core.ICommand
    {
        #region Consts

        private const string PA_MANUAL_FILENAME = "UFEDPhysicalAnalyzer_Manual.pdf";
        private const string LA_MANUAL_FILENAME = "UFEDLogicalAnalyzer_Manual.pdf";
        private const string READER_MANUAL_FILENAME = "UFEDReader_Manual.pdf";
        public const string PYTHON_MANUAL_FILENAME = "Using the Python Shell.pdf";
        public const string IOS_MANUAL_FILENAME = "iOS_User_Manual.pdf";

        #endregion

        #region .Ctor

        public HelpCommand()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpCommand" /> class.
        /// </summary>
        public HelpCommand(string fileName)
        {
            // Any name passed here is used as-is and skips the license-based selection in Run.
            _fileName = fileName;
        }

        #endregion

        /// <summary>
        /// Written by Run when it was null, so later runs of the same instance reuse the first
        /// chosen name.
        /// </summary>
        string _fileName;

        #region ICommand Members
        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            try
            {
                // The bundled manual names are bare file names, so File.Exists and Process.Start
                // resolve them against the current directory set here.
                DirectoryUtil.SetCurrentDirectoryToAssemblyPath();
                if (_fileName == null)
                {
                    if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical"))
                    {
                        _fileName = PA_MANUAL_FILENAME;
                    }
                    else if (!WorkspaceManager.IsUFEDReader)
                    {
                        _fileName = LA_MANUAL_FILENAME;
                    }
                    else
                    {
                        var resources = new ResourceManager("UFEDReader.Properties.Resources", Assembly.GetEntryAssembly());
                        // The resource key is the file name without its extension, with dots
                        // turned into underscores; for example "a.b.pdf" gives "a_b".
                        var pdfBytes = (byte[])resources.GetObject(Path.GetFileNameWithoutExtension(READER_MANUAL_FILENAME).Replace(".", "_"));
                        _fileName = Path.Combine(Path.GetTempPath(), READER_MANUAL_FILENAME);
                        // Overwrites any file of the same name already in the temp folder.
                        File.WriteAllBytes(_fileName, pdfBytes);
                    }
                }

                if (!File.Exists(_fileName))
                {
                    MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorHelp", _fileName), ResourceService.GetString("ClientWorkspaceCommandErrorHelpTitle"), MessageInput.OK, MessageType.Error);
                    return;
                }

                // Starting a PDF path directly relies on the shell file association; with no
                // handler installed this throws the Win32Exception handled below.
                Process.Start(_fileName);
            }
            catch (Win32Exception ex)
            {
                // Only Win32Exception is caught; other exceptions, such as I/O failures while
                // writing the temp file, propagate to the caller.
                var message = string.Format("{0}\r\n\r\nFull error details:{1}",ResourceService.GetString("ClientWorkspaceCommandErrorHelp2"),  ex.Message);

                // The composed message is written to the log only; the user sees no dialog for
                // this failure.
                global::Services.Logger.ServiceLog.Error("Suspected nonlocalized string: {0}.Text = {1}", GetType().Name, message);
            }
        }
        #endregion
    }
}
