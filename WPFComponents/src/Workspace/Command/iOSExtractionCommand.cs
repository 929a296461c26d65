/*
 * Base WPF command that starts an external iOS extraction program located under the application's
 * run folder, or brings it to the front if it is already running, and then executes the routed
 * Close command. Subclasses supply the extraction type, which selects both the process name and
 * the executable path, plus extra command-line arguments. The logical subclass always allows
 * execution; the physical one asks the license service each time CanExecute is queried.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Services.Messages;
using WPFComponents.iOS;
using Services.UILocalization;
using Services.Configuration;
using Services.Application;
using Common.Resources;
using Services.Logger;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Defines a command that launches an iOS extraction application and closes the current window
    /// </summary>
    public abstract class iOSExtractionCommand : ICommand
    {
        /// <summary>
        /// Native user32 calls used to raise the main window of an already running extraction
        /// process.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        protected static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32", EntryPoint = "ShowWindow")]
        protected static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        #region Fields

        /// <summary>
        /// Both absolute paths are built once in the constructor from ApplicationService.RunPath
        /// and the relative constants below.
        /// </summary>
        protected readonly string iOSPhysicalPath;
        protected readonly string iOSLogicalPath;

        #endregion

        #region Consts

        private const string FOLDER_NAME = "iPhysicalExtraction";
        public const string PHYSICAL_ASSEMBLY_NAME = "UFED iPhone Physical.exe";
        public const string LOGICAL_ASSEMBLY_NAME = "UFED iPhone Logical.exe";

        /// <summary>
        /// Relative path made of the folder, a Physical or Logical subfolder and the executable
        /// name, combined with the run path by the constructor.
        /// </summary>
        public const string PHYSICAL_FILE_PATH = FOLDER_NAME + @"\Physical\" + PHYSICAL_ASSEMBLY_NAME;
        public const string LOGICAL_FILE_PATH = FOLDER_NAME + @"\Logical\" + LOGICAL_ASSEMBLY_NAME;

        #endregion

        #region .ctor

        protected iOSExtractionCommand()
        {
            iOSPhysicalPath = Path.Combine(ApplicationService.RunPath, PHYSICAL_FILE_PATH);
            iOSLogicalPath = Path.Combine(ApplicationService.RunPath, LOGICAL_FILE_PATH);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Drives both GetProccessName and GetiOSFilePath, so a new enum value must be mapped in
        /// both switches or either will throw ArgumentException.
        /// </summary>
        protected abstract iOSExtractionTypes iOSType { get; }
        protected abstract string Args { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Logical and LogicalFileSystem map to the logical executable; Physical,
        /// PhysicalFileSystem and Passcode map to the physical one; any other value throws.
        /// </summary>
        protected static string GetProccessName(iOSExtractionTypes iOSType)
        {
            switch (iOSType)
            {
                case iOSExtractionTypes.Logical:
                case iOSExtractionTypes.LogicalFileSystem:
                    return LOGICAL_ASSEMBLY_NAME;
                case iOSExtractionTypes.PhysicalFileSystem:
                case iOSExtractionTypes.Physical:
                case iOSExtractionTypes.Passcode:
                    return PHYSICAL_ASSEMBLY_NAME;
                default:
                    throw new ArgumentException(string.Format("Unknown iOSExtractionType: {0}",iOSType));
            }
        }

        protected static bool TrySetFocusOnExistingProcess(string applicationName)
        {
            // GetProcessesByName expects a name without ".exe", so the extension is stripped from
            // the executable name first.
            var processesByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(applicationName));
            if (processesByName.Any())
            {
                // Only the first matching process is raised, even if several instances are
                // running.
                var foregroundWindow = processesByName.FirstOrDefault();

                IntPtr pointer = foregroundWindow.MainWindowHandle;

                if (pointer != IntPtr.Zero)
                {
                    SetForegroundWindow(pointer);
                    ShowWindow(pointer, 1);
                }

                // Returns true whenever a matching process exists, even when its main window
                // handle is zero and nothing could be focused, so no second instance is started.
                return true;
            }
            return false;
        }

        protected string GetiOSFilePath()
        {
            switch (iOSType)
            {
                case iOSExtractionTypes.Logical:
                case iOSExtractionTypes.LogicalFileSystem:
                    return iOSLogicalPath;
                case iOSExtractionTypes.PhysicalFileSystem:
                case iOSExtractionTypes.Physical:
                case iOSExtractionTypes.Passcode:
                    return iOSPhysicalPath;
                default:
                    throw new ArgumentException(string.Format("Unknown iOSExtractionType: {0}",iOSType));
            }
        }



        protected void RuniOSApplication()
        {
            string proccessName = GetProccessName(iOSType);
            var choosensFilePath = GetiOSFilePath();
            // A missing executable stops the launch with a message; the check comes before the
            // process lookup, so an existing process is not focused in that case.
            if (!File.Exists(choosensFilePath))
            {
                MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorUFEDDownloader"), ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Information);
                return;
            }
            var wasProccessFound = TrySetFocusOnExistingProcess(proccessName);
            if (!wasProccessFound)
            {
                var process = new Process();

                var uiLocalizationConfiguration = ConfigurationService.GetSection<UILocalizationConfiguration>();
                
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(choosensFilePath);
                process.StartInfo.FileName = choosensFilePath;
                // Arguments are "/" plus the UI language code, a space, then Args; for example
                // language code "en" with empty Args gives "/en " with a trailing space.
                process.StartInfo.Arguments = String.Format("/{0} {1}",uiLocalizationConfiguration.LanguageCode, Args);
                // UseShellExecute lets the executable start from its own folder, set as the
                // working directory above.
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// The base always allows execution; subclasses may add conditions.
        /// </summary>
        public virtual bool CanExecute(object parameter) => true;

        public virtual void Execute(object parameter)
        {
            RuniOSApplication();
            // Close is raised with no parameter and no explicit target, and also when
            // RuniOSApplication returned early because the executable was missing.
            ApplicationCommands.Close.Execute(null, null);
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute on its own
        /// triggers, for example so the license check of the physical command is re-evaluated.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion
    }

    public class iOSLogicalExtractionCommand : iOSExtractionCommand
    {
        protected override string Args => string.Empty;

        /// <summary>
        /// Uses the logical executable and adds no arguments beyond the language code.
        /// </summary>
        protected override iOSExtractionTypes iOSType => iOSExtractionTypes.LogicalFileSystem;

    }

    public class iOSPhysicalExtractionCommand : iOSExtractionCommand
    {
        /// <summary>
        /// Fetched once in the constructor; CanExecute calls it on every query.
        /// </summary>
        private readonly Zalvetor.Common.Services.Interfaces.Licensing.ILicenseService _licenseService;

        public iOSPhysicalExtractionCommand()
        {
            _licenseService = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<Zalvetor.Common.Services.Interfaces.Licensing.ILicenseService>();
        }

        protected override string Args => string.Empty;
        /// <summary>
        /// Physical maps to the physical executable and path.
        /// </summary>
        protected override iOSExtractionTypes iOSType => iOSExtractionTypes.Physical;
        
        public override bool CanExecute(object parameter)
        {
           // Execution is allowed only while the license service reports the
           // "iOSPhysicalExtractionApp" feature as allowed.
           return _licenseService.IsFeatureAllowed("iOSPhysicalExtractionApp");
        }
    }
}
