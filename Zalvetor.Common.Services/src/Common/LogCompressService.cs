using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Logger;

namespace Zalvetor.Common.Services.Common
{
    public class LogCompressService : ILogCompressService
    {
        /// <param name="lpUNCServerName">The server name or <see langword="null"/> for local log retriving.</param>
        /// <param name="lpSourceName">The name or the parameter in the registry.</param>
        /// <returns>A handle to an event log if successful, otherwise, 0.</returns>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr OpenEventLog([MarshalAs(UnmanagedType.LPStr)] string lpUNCServerName,
            [MarshalAs(UnmanagedType.LPStr)] string lpSourceName);

        /// <param name="hEventLog">A handle to an event log log. This handle must returned by the <see cref="OpenEventLog"/>.</param>
        /// <param name="backupFile">The backup file name.</param>
        /// <returns>If the function succeeds, the return value is a nonzero value. If the function fails, the return value is zero. </returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool BackupEventLog(IntPtr hEventLog, string backupFile);

        private readonly IZipService _zipService;

        public LogCompressService(IZipService zipService)
        {
            if (zipService == null)
                throw new ArgumentNullException("zipService");
            _zipService = zipService;
        }

        /// <summary>
        /// The application's entry assembly.
        /// </summary>
        private Assembly EntryAssembly { get { return Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly(); } }

        /// <summary>
        /// Gets the application folder in the temp directory.
        /// </summary>
        private string AppFolder
        {
            get
            {
                var attributes = EntryAssembly.GetCustomAttributes(typeof (AssemblyProductAttribute), false);
                var appName = attributes.Length == 0 ? String.Empty : ((AssemblyProductAttribute)attributes[0]).Product;
                return Path.Combine(Path.GetTempPath(), appName);
            }
        }

        /// <summary>
        /// Saves user's log files to a zip file in a new folder under the application's temp folder.
        /// </summary>
        /// <param name="locations">Iterator with all relevant locations for log collecting</param>
        /// <param name="includeSystemInfo">Whether to include System Information</param>
        /// <param name="openLocationWhenDone">Whether to open the folder holding the zip file.</param>
        /// <returns>full filename as Path.</returns>
        public string SaveLogFiles(IEnumerable<ICompressLocation> locations, bool includeSystemInfo = false,
                                   bool openLocationWhenDone = false)
        {
            var temp = Path.Combine(AppFolder, Guid.NewGuid().ToString());
            
            Directory.CreateDirectory(temp);

            var zipFileName = Path.Combine(temp, "logs.zip");

            var folderPath = PackLogFilesToTempFile(locations);

            if (includeSystemInfo)
            {
                if (!ExtractInfoToFile(folderPath))
                {
                    return String.Empty;
                }

                #region Copy events from all event logs
                try
                {
                    EventLogSession.GlobalSession.ExportLogAndMessages("Application", PathType.LogName,
                                                                       "*[System[TimeCreated[timediff(@SystemTime) <= 604800000]]]",
                                                                       Path.Combine(folderPath, "events.evtx"));
                }
                catch (EventLogException exLog)
                {
                    LoggerService.WriteError(exLog);
                }
                catch (PlatformNotSupportedException exPlatform)
                {
                    // in case we are running in XP, we can't extract events with last feature (Export)
                    # region Use xp api for saving events
                    var hEventLog = OpenEventLog(null, "Application");
                    if (!BackupEventLog(hEventLog, Path.Combine(folderPath, "events.evt")))
                    {
                        LoggerService.WriteError(exPlatform);
                    }
                    #endregion
                }
                #endregion
            }
          
            _zipService.Zip(folderPath, zipFileName, 9);

            try
            {
                Directory.Delete(folderPath, true);
            }
            catch { }

            if (openLocationWhenDone) {
                Process.Start(temp);
            }

            return zipFileName;
        }


        /// <summary>
        /// Extracts a System info to a file (some sort of NFO file)
        /// </summary>
        /// <param name="destinationDirectory"> destination file dir</param>
        /// <param name="outputFile"> Output file, Default value set to "SystemInfo.NFO" </param>
        /// <returns>true if the operation was successl.</returns>
        public bool ExtractInfoToFile(string destinationDirectory, string outputFile = "SystemInfo.NFO")
        {
            var procStartInfo = new ProcessStartInfo();
            const string @param1 = "/nfo";
            outputFile = Path.Combine(destinationDirectory, outputFile);
            var param2 = " \"" + outputFile +"\" ";
            const string @param3 = "/categories +systemsummary";

            string[] @params = {param1, param2, param3};

            procStartInfo.FileName = "msinfo32";
            procStartInfo.Arguments = string.Join(" ", @params);

            var process = Process.Start(procStartInfo);

            process.WaitForExit();

            return File.Exists(outputFile);
        }

        /// <summary>
        /// Copies the log files of all locations to a temporary directory and returns that directory
        /// </summary>
        /// <returns>Packed folder path</returns>
        private string PackLogFilesToTempFile(IEnumerable<ICompressLocation> locations)
        {
            var folderArchive = Path.Combine(AppFolder, Guid.NewGuid().ToString());

            Directory.CreateDirectory(folderArchive);

            foreach (var location in locations)
            {
                if (Directory.Exists(location.Directory))
                {
                    var targetDirname = Path.Combine(folderArchive, location.ApplicationName);
                    Directory.CreateDirectory(targetDirname);
                    if (string.IsNullOrWhiteSpace(location.FolderPattern))
                    {
                        CopyAll(new DirectoryInfo(location.Directory), new DirectoryInfo(targetDirname));
                    }
                    else
                    {
                        var subDirectories = Directory.GetDirectories(location.Directory, location.FolderPattern, SearchOption.TopDirectoryOnly);

                        foreach (var subDirectory in subDirectories)
                        {
                            var targetDir = new DirectoryInfo(Path.Combine(targetDirname, new DirectoryInfo(subDirectory).Name));
                            targetDir.Create();
                            CopyAll(new DirectoryInfo(subDirectory), targetDir);
                        }
                    }
                
                    if (location.ExtraFiles.Count > 0) {
                        CopyExtraFiles(location.ExtraFiles, targetDirname);
                    }
                }
            }
            return folderArchive;
        }

        private static void CopyExtraFiles(IEnumerable<string> files, string targetDirectory) {
            foreach(var file in files) {
                if(File.Exists(file)) {
                    var targetPath = Path.Combine(targetDirectory, Path.GetFileName(file));
                    File.Copy(file, targetPath);
                }
            }
        }

        /// <summary>
        /// Copies a directory with its sub directories content to a new temporary directory.
        /// </summary>
        /// <param name="source">Current directory</param>
        /// <param name="target">New location</param>
        private static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            foreach (var fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            foreach (var diSourceSubDir in source.GetDirectories())
            {
                var nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
    }
}
