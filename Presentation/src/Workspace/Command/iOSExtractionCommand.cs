/*
 * Launches one of two external extraction programs under the application's run folder, chosen by
 * the extraction type a subclass supplies, and then executes ApplicationCommands.Close. Execute
 * calls RuniOSApplication, which maps the type to a process name and an executable path and checks
 * that the file exists. It then either brings a running copy of that program forward or starts a
 * new one with the UI language and the subclass's Args. The two mapping switches must stay in
 * step, since one gives the process name and the other the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Common.Resources;
using Presentation.Services.UILocalization;
using Presentation.Tasks.SDEvents;
using Interfaces;
using Plugins;
using Services.Command;
using Services.Configuration;
using Services.Messages;
using Services.Application;
using WPFComponents.iOS;

namespace Presentation.Workspace.Command
{
    public abstract class iOSExtractionCommand : ICommand
    {
        private const string FOLDER_NAME = "iPhysicalExtraction";
        public const string PHYSICAL_ASSEMBLY_NAME = "UFED iPhone Physical.exe";
        public const string LOGICAL_ASSEMBLY_NAME = "UFED iPhone Logical.exe";

        public const string PHYSICAL_FILE_PATH = @"iPhysicalExtraction\Physical\UFED iPhone Physical.exe";
        public const string LOGICAL_FILE_PATH = @"iPhysicalExtraction\Logical\UFED iPhone Logical.exe";

        /// <summary>
        /// Full executable paths, fixed at construction from the run path and the relative
        /// constants above.
        /// </summary>
        protected readonly string iOSPhysicalPath;
        protected readonly string iOSLogicalPath;

        [DllImport("user32.dll")]
        protected static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32")]
        protected static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Supplied by each subclass and decides which executable runs. A value outside the five
        /// handled cases makes both mapping methods throw ArgumentException.
        /// </summary>
        protected abstract iOSExtractionTypes iOSType
        {
            get;
        }

        /// <summary>
        /// Extra command-line text appended after the language switch.
        /// </summary>
        protected abstract string Args
        {
            get;
        }        

        protected iOSExtractionCommand()
        {
            this.iOSPhysicalPath = Path.Combine(ApplicationService.RunPath, iOSExtractionCommand.PHYSICAL_FILE_PATH);
            this.iOSLogicalPath = Path.Combine(ApplicationService.RunPath, iOSExtractionCommand.LOGICAL_FILE_PATH);
        }

        /// <summary>
        /// Keep in step with GetiOSFilePath: the logical-only and file types map to the logical
        /// program, and the three physical types map to the physical one.
        /// </summary>
        protected static string GetProccessName(iOSExtractionTypes iOSType)
        {
            switch (iOSType)
            {
                case iOSExtractionTypes.LogicalOnly:
                case iOSExtractionTypes.File:
                    return iOSExtractionCommand.LOGICAL_ASSEMBLY_NAME;

                case iOSExtractionTypes.CompletePhysical:
                case iOSExtractionTypes.NoMemoryCardPhysical:
                case iOSExtractionTypes.ExtendedPhysical:
                    return iOSExtractionCommand.PHYSICAL_ASSEMBLY_NAME;

                default:
                    throw new ArgumentException(String.Format("Unknown iOSExtractionType: {0}", iOSType));
            }
        }

        protected string GetiOSFilePath()
        {
            switch (iOSType)
            {
                case iOSExtractionTypes.LogicalOnly:
                case iOSExtractionTypes.File:
                    return iOSLogicalPath;

                case iOSExtractionTypes.CompletePhysical:
                case iOSExtractionTypes.NoMemoryCardPhysical:
                case iOSExtractionTypes.ExtendedPhysical:
                    return iOSPhysicalPath;

                default:
                    throw new ArgumentException(String.Format("Unknown iOSExtractionType: {0}", iOSType));
            }
        }

        /// <summary>
        /// GetProcessesByName takes a name without extension, so the extension is stripped first.
        /// Returns true whenever a matching process exists, even one without a main window handle.
        /// In that case nothing is brought forward, and the caller still starts no new copy.
        /// </summary>
        protected static bool TrySetFocusOnExistingProcess(string applicationName)
        {
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(applicationName));

            // there is already an extraction process active
            if (processes.Any())
            {
                var alreadyActiveInstance = processes.FirstOrDefault();
                var handle = alreadyActiveInstance.MainWindowHandle;
                
                if (handle != IntPtr.Zero)
                {
                    SetForegroundWindow(handle);
                    ShowWindow(handle, 1);
                }

                return true;
            }
            return false;
        }

        protected void RuniOSApplication()
        {
            var proccessName = GetProccessName(iOSType);
            var filePath = GetiOSFilePath();

            // A missing executable ends here with an error message, and Execute still runs the
            // Close command afterwards.
            if (!File.Exists(filePath))
            {
                MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorUFEDDownloader"), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);              
                return;
            }

            bool hasExistingProcess = TrySetFocusOnExistingProcess(proccessName);

            if (!hasExistingProcess)
            {
                Process process = new Process();
                UILocalizationConfiguration uiLocalization = ConfigurationService.GetSection<UILocalizationConfiguration>();
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(filePath);
                process.StartInfo.FileName = filePath;
                // With LanguageCode "en" and Args "-x", the arguments become "/en -x".
                process.StartInfo.Arguments = string.Format("/{0} {1}", uiLocalization.LanguageCode, Args);
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The close command runs whether a program was started, focused or not found.
        /// </summary>
        public virtual void Execute(object parameter)
        {
            RuniOSApplication();
            ApplicationCommands.Close.Execute(null, null);
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own schedule. CanExecute returns true here, so only overrides can change the
        /// outcome.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
