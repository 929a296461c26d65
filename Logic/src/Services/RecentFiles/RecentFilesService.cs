/*
 * Keeps the list of recently opened projects in the RecentFileConfiguration section and notifies
 * subscribers after each change. The AddRecentFileEntry overloads build a RecentFileConfiglet and
 * pass it to AddRecentFile. When the caller gives no case details, they reuse the case number,
 * case name, evidence number and notes of the stored entry with the same path. Every writer reads
 * the section, edits its RecentFiles collection, calls Save and then raises
 * RecentFilesListUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Zalvetor.Physical.Chains;

using global::Services.Configuration;
using global::Services.Logger;
using global::Services.Trace;
using Data;

namespace Logic.Services.RecentFiles
{
    public static class RecentFilesService
    {
        /// <summary>
        /// Raised with a null sender after the list is saved. In AddRecentFile, RemoveRecentFile
        /// and ClearRecentFiles, an exception from a handler is caught and logged as a failure of
        /// that operation.
        /// </summary>
        public static event System.EventHandler RecentFilesListUpdated;

        /// <summary>
        /// Only a null argument falls back to the stored value for the path, and then to an empty
        /// string; an empty string passed in overwrites the stored value. The lookup compares paths
        /// exactly, while AddRecentFile replaces entries whose path differs only in case.
        /// DeviceFullName is left unset here.
        /// </summary>
        public static void AddRecentFileEntry(string deviceName, Guid loader, string path, string name, string caseNumber, string caseName, string evidenceNumber, string notes)
        {
            var recentFile = GetRecentFiles().FirstOrDefault(rf => rf.Path == path);

            caseNumber = caseNumber ?? (recentFile != null ? recentFile.CaseNumber : String.Empty);
            caseName = caseName ?? (recentFile != null ? recentFile.CaseName : String.Empty);
            evidenceNumber = evidenceNumber ?? (recentFile != null ? recentFile.EvidenceNumber : String.Empty);
            notes = notes ?? (recentFile != null ? recentFile.Notes : String.Empty);
            AddRecentFile(new RecentFileConfiglet
                {
                    DeviceName = deviceName,
                    LastOpenTime = DateTime.Now,
                    LoaderGuid = loader,
                    Path = path,
                    Name = name,
                    CaseNumber = caseNumber,
                    CaseName = caseName,
                    EvidenceNumber = evidenceNumber,
                    Notes = notes
                });
        }

        /// <summary>
        /// Carries the stored case details forward, or empty strings for a new path, so reopening
        /// only refreshes device, loader, name and open time.
        /// </summary>
        public static void AddRecentFileEntry(string deviceName, Guid loader, string path, string name)
        {
            var recentFile = GetRecentFiles().FirstOrDefault(rf => rf.Path == path);

            string caseNumber = recentFile != null ? recentFile.CaseNumber : String.Empty;
            string caseName = recentFile != null ? recentFile.CaseName : String.Empty;
            string evidenceNumber = recentFile != null ? recentFile.EvidenceNumber : String.Empty;
            string notes = recentFile != null ? recentFile.Notes : String.Empty;

            AddRecentFileEntry(deviceName, loader, path, name, caseNumber, caseName, evidenceNumber, notes);
        }
        

        /// <summary>
        /// Does nothing without a file path. The device full name comes from the state if present;
        /// otherwise it is looked up by device name and stays empty if no device is found. Case
        /// fields are stored as given, nulls included.
        /// </summary>
        public static void AddRecentFileEntry(ProjectState state, string caseNumber, string caseName, string evidenceNumber, string notes)
        {
            if (String.IsNullOrEmpty(state.FilePath))
                return;
            var chainRepostioryDataManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ChainRepositoryService>();
            string deviceFullName = "";
            if (state.DeviceFullName == null)
            {
                var device = chainRepostioryDataManager.GetDeviceByName(state.Device);
                if (device != null)
                    deviceFullName = device.GetDeviceFullName();
            }
            else
            {
                deviceFullName = state.DeviceFullName;
            }

            AddRecentFile(new RecentFileConfiglet
            {
                DeviceName = state.Device,
                LastOpenTime = DateTime.Now,
                LoaderGuid = state.LoaderGuid,
                Path = state.FilePath,
                Name = state.Name,
                DeviceFullName = deviceFullName,

                CaseNumber = caseNumber,
                CaseName = caseName,
                EvidenceNumber = evidenceNumber,
                Notes = notes
            });
        }

        public static void AddRecentFileEntry(ProjectState state)
        {
            var recentFile = GetRecentFiles().FirstOrDefault(rf => rf.Path == state.FilePath);

            AddRecentFileEntry(state, 
                recentFile != null ? recentFile.CaseNumber : String.Empty, 
                recentFile != null ? recentFile.CaseName : String.Empty,
                recentFile != null ? recentFile.EvidenceNumber : String.Empty,
                recentFile != null ? recentFile.Notes : String.Empty);
        }

        /// <summary>
        /// Returns entries newest first by LastOpenTime. If reading the section fails, the error is
        /// traced and logged and null is returned instead of an empty sequence.
        /// </summary>
        public static IEnumerable<RecentFileConfiglet> GetRecentFiles()
        {
            try
            {
                var recentFilesConfiguration = ConfigurationService.GetSection<RecentFileConfiguration>();
                return recentFilesConfiguration.RecentFiles.OrderByDescending(r => r.LastOpenTime);
            }
            catch (System.Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to read recent files list: {0}", ex.Message);
                ServiceLog.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Keeps one entry per path, ignoring case, by removing matches and appending the new
        /// entry, so the front of the list holds the entries added longest ago. Any surplus over
        /// SaveLimit is cut from the front: with a limit of 10 and 11 entries, RemoveRange(0, 1)
        /// drops the first one.
        /// </summary>
        private static void AddRecentFile(RecentFileConfiglet recentFile)
        {
            RecentFileConfiguration config;
            
            try
            {
                config = ConfigurationService.GetSection<RecentFileConfiguration>();
                var colleciton = config.RecentFiles;
                // ToList copies the matches so that removing them does not disturb the running
                // Where enumeration.
                var thefilesThatShareMyPath = colleciton.Where(f => f.Path.ToLower() == recentFile.Path.ToLower()).ToList();
                foreach (var item in thefilesThatShareMyPath)
                {
                    colleciton.Remove(item);
                }
                
                // add new entry to the end of the  list
                // at this point any duplicate entries were already removed
                colleciton.Add(recentFile);

                var limit = config.SaveLimit;
                if (colleciton.Count > limit)
                    colleciton.RemoveRange(0, colleciton.Count - limit);

                config.Save();
                OnRecentFilesListUpdated();
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to add a recent file entry: {0}", ex.Message);
                ServiceLog.Error(ex);
            }
        }

        private static void OnRecentFilesListUpdated()
        {
            if (RecentFilesListUpdated != null)
            {
                RecentFilesListUpdated(null, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes every case-insensitive match, then saves and notifies even if nothing matched.
        /// </summary>
        public static void RemoveRecentFile(string filePath)
        {
            RecentFileConfiguration config;

            try
            {
                config = ConfigurationService.GetSection<RecentFileConfiguration>();
                var colleciton = config.RecentFiles;  
                foreach (var item in colleciton.Where(f=> f.Path.ToLower() == filePath.ToLower()).ToList())
                {
                    colleciton.Remove(item);
                }

                config.Save();
                OnRecentFilesListUpdated();
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to remove a recent file entry: {0}", ex.Message);
                ServiceLog.Error(ex);
            }
        }

        public static void ClearRecentFiles()
        {
            try
            {
                var config = ConfigurationService.GetSection<RecentFileConfiguration>();
                config.RecentFiles.Clear();
                config.Save();
                OnRecentFilesListUpdated();
            }
            catch (System.Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to clear recent files: {0}", ex.Message);
                ServiceLog.Error(ex);
            }
        }

        /// <summary>
        /// Renames the entry only when exactly one entry matches, ignoring case; with no match or
        /// with duplicates it traces an alert and returns. It has no try block, so configuration
        /// errors reach the caller.
        /// </summary>
        public static void UpdateRecentFileEntry(ProjectState projectState)
        {
            if (String.IsNullOrEmpty(projectState.FilePath))
                return;
            var config = ConfigurationService.GetSection<RecentFileConfiguration>();
            var recentFiles = config.RecentFiles.Where(f => f.Path.ToLower() == projectState.FilePath.ToLower());
            if (recentFiles.Count() != 1)
            {
                TraceService.Trace(TraceLevel.Alert, "Failed to locate recent file for project {0}", projectState.Name);
                return;
            }
            recentFiles.First().Name = projectState.Name;
            config.Save();
            OnRecentFilesListUpdated();

        }

    }
}
