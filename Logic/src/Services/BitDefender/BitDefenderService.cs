using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BitDefenderWrapper;
using Data;
using Data.Files;

namespace Logic.Services.BitDefender
{
    /// <summary>
    /// Scans a project's file systems for malware through the scanning engine and keeps what it
    /// finds in the project's InfectedFiles. The engine is not part of this build (only its result
    /// types are, in BitDefenderWrapper): it has no signature database, so every file scans clean,
    /// a scan finds nothing and no signature update is taken.
    /// </summary>
    public static class BitDefenderService
    {
        private static int _scanning;

        /// <summary>
        /// True while a scan runs; one scan runs at a time.
        /// </summary>
        public static bool IsScanning
        {
            get { return _scanning != 0; }
        }

        /// <summary>
        /// Whether the engine has signatures to scan with; it has none.
        /// </summary>
        public static bool HasSignatures
        {
            get { return false; }
        }

        /// <summary>
        /// Scans every file of the project's file systems and adds each infected one, once, to
        /// DataStore.InfectedFiles; a file system scanned to its end joins ScannedFileSystems.
        /// progress gets the files scanned so far and their total. Returns the infected files this
        /// scan found; throws InvalidOperationException when a scan already runs.
        /// </summary>
        public static IList<InfectedNode> ScanProject(ProjectState projectState, CancellationToken cancellationToken, Action<int, int> progress = null)
        {
            if (projectState == null)
            {
                throw new ArgumentNullException("projectState");
            }
            if (Interlocked.CompareExchange(ref _scanning, 1, 0) != 0)
            {
                throw new InvalidOperationException("A malware scan is already running.");
            }

            try
            {
                var dataStore = projectState.DataStore;
                var fileSystems = dataStore.FileSystems.ToList();
                var files = fileSystems.Select(fs => fs.GetAllNodes(NodeType.File).ToList()).ToList();
                int total = files.Sum(f => f.Count);
                int done = 0;
                var found = new List<InfectedNode>();
                for (int i = 0; i < fileSystems.Count; i++)
                {
                    foreach (var file in files[i])
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        var malware = ScanNode(file);
                        if (malware != null && malware.Type != MalwareType.None &&
                            !dataStore.InfectedFiles.Any(infected => ReferenceEquals(infected.Node, file)))
                        {
                            var infectedNode = new InfectedNode(file, malware);
                            dataStore.InfectedFiles.Add(infectedNode);
                            found.Add(infectedNode);
                        }

                        done++;
                        if (progress != null)
                        {
                            progress(done, total);
                        }
                    }
                    dataStore.ScannedFileSystems.Add(fileSystems[i]);
                }
                return found;
            }
            finally
            {
                Interlocked.Exchange(ref _scanning, 0);
            }
        }

        /// <summary>
        /// The engine's verdict on one file; null when it finds nothing. Without the engine it
        /// never finds anything.
        /// </summary>
        public static MalwareInfo ScanNode(Node node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            return null;
        }

        /// <summary>
        /// Hands a signature file to the engine. Without the engine nothing takes it: false.
        /// </summary>
        public static bool UpdateSignatures(string signatureFile)
        {
            if (string.IsNullOrEmpty(signatureFile))
            {
                throw new ArgumentNullException("signatureFile");
            }
            return false;
        }
    }
}
