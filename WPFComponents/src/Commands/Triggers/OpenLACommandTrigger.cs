using System;
using System.Diagnostics;
using System.IO;
using Zalvetor.Common.Services.Common;
using Zalvetor.Common.Services.Types;
using Services.Logger;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Sends projects to the installed Link Analysis. Its installation is read once, when the
    /// trigger is made: NotInstalled when the registry names no existing program, OldVersion when
    /// the program is older than 2.0, which takes files through its pipe. Only an installed,
    /// current program is handed to OpenLACommand, and only then can the command run.
    /// </summary>
    class OpenLACommandTrigger : BaseProjectCountCommandTrigger
    {
        internal static readonly Version RequiredVersion = new Version(2, 0);

        public OpenLACommandTrigger()
        {
            NotInstalled = true;
            try
            {
                using (var key = RegistryService.GetZalvetorProducKey(RegistryKeys.LKA, false))
                {
                    if (key != null)
                    {
                        var installPath = key.GetValue("InstallPath") as string;
                        var procName = key.GetValue("ProcName") as string;
                        if (!string.IsNullOrEmpty(installPath) && !string.IsNullOrWhiteSpace(procName))
                        {
                            SetInstallation(Path.Combine(installPath, procName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
            }
        }

        public bool NotInstalled { get; private set; }

        public bool OldVersion { get; private set; }

        /// <summary>
        /// Decides NotInstalled and OldVersion for the program at path.
        /// </summary>
        internal void SetInstallation(string path)
        {
            NotInstalled = !File.Exists(path);
            if (NotInstalled)
            {
                return;
            }

            var fileVersion = FileVersionInfo.GetVersionInfo(path);
            var version = new Version(fileVersion.FileMajorPart, fileVersion.FileMinorPart);
            OldVersion = version < RequiredVersion;
            if (!OldVersion)
            {
                OpenLACommand.InstallationPath = path;
            }
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && !NotInstalled && !OldVersion;
        }

        public override void Execute(object parameter)
        {
            new OpenLACommand().Run();
        }
    }
}
