/*
 * Decides which catalog database file the application uses and creates it on first run. When
 * IsUFEDReader is set, CatalogPath returns a copy written to isolated storage from an application
 * resource. Otherwise it returns the application service's path, or the default file beside the
 * executable if that lookup throws. Outside reader mode, Initialize only adjusts file permissions
 * if the catalog already exists; otherwise it copies the default catalog into place and imports
 * user content from other .s3db files in the same folder. A file that opens as a read-only catalog
 * is merged through CatalogMerger, and files that fail to open that way are read as legacy
 * catalogs instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains.Domain;
using Logic.Services.Configuration.Legacy;
using Services.Application;
using Services.Db;
using Services.Db.Interfaces;
using Services.IsolatedStorage;
using Services.Logger;
using Services.Trace;
using Logic.Chains;
using Logic.ChainPlugins;
using System.IO;

namespace Logic.Services.Configuration
{
    /// <summary>
    /// the class is used to resolve which catalog we should use.
    /// </summary>
    public class CatalogResolver
    {
        /// <summary>
        /// Derived from the file name by dropping the extension, so "defaultCatalog.s3db" gives
        /// "defaultCatalog", the resource key looked up in reader mode.
        /// </summary>
        private readonly string CATALOG_RESOURCE_NAME = Path.GetFileNameWithoutExtension(LOCAL_CATALOG_PATH);

        private const string LOCAL_CATALOG_PATH = "defaultCatalog.s3db";

        /// <summary>
        /// Static, so every resolver in the process reuses the one isolated copy once it exists.
        /// </summary>
        private static IsolatedPath _viewerCatalogPath;

        /// <summary>
        /// Set at the start of SetCatalogAccess, so permissions are attempted at most once per
        /// resolver even if the attempt fails.
        /// </summary>
        private bool _triedSetCatalog;

        public string CatalogPath
        {
            get
            {
                if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                {
                    // Reuses the cached copy only while the file still exists; otherwise the
                    // resource is written out again.
                    if(_viewerCatalogPath != null && System.IO.File.Exists(_viewerCatalogPath.Path))
                        return _viewerCatalogPath.Path;

                    object obj = ServiceManager.Get<ApplicationService>().GetObjectFromApplicationResources(CATALOG_RESOURCE_NAME);
                    if (obj != null)
                    {
                        var content = (byte[])obj;

                        // new catalog per machine (support multiple users)
                        IsolatedPath path = IsolatedStorageService.CreateIsolatedPath("catalog");
                        _viewerCatalogPath = IsolatedStorageService.CreateIsolatedFilePath(path, LOCAL_CATALOG_PATH);
                        // FileMode.Create overwrites any existing file at the isolated path, so
                        // the copy starts from the resource bytes alone.
                        IsolatedFileStream file = IsolatedStorageService.CreateIsolatedFile(_viewerCatalogPath, FileMode.Create, FileAccess.Write, FileShare.Write);
                        file.Write(content, 0, content.Length);
                        file.Close();

                        return _viewerCatalogPath.Path;
                    }
                }

                // Reached outside reader mode, or in reader mode when the resource is missing.
                try
                {
                    return ServiceManager.Get<ApplicationService>().CatalogPath;
                }
                catch (ApplicationException)
                {
                    // running on dev env
                    return Path.Combine(ApplicationService.RunPath, LOCAL_CATALOG_PATH);
                }
            }
        }

        /// <summary>
        /// A catalog that already exists is kept as is apart from its permissions; merging happens
        /// only when the file is absent.
        /// </summary>
        public void Initialize()
        {
            if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                return;
            var catalogPath = ServiceManager.Get<ApplicationService>().CatalogPath;
            if (System.IO.File.Exists(catalogPath))
            {
                SetCatalogAccess(catalogPath);
                return;
            }
            InitializeAndMerge(catalogPath);
        }
        public void CopyRepositoryFile(string catalogPath)
        {
            if (!File.Exists(catalogPath))
            {
                File.Copy(Path.Combine(ApplicationService.RunPath, LOCAL_CATALOG_PATH), catalogPath);
            }
        }

        private void InitializeAndMerge(string catalogPath)
        {
            // The directory is listed before the default catalog is copied in, so the new file is
            // not among the merge candidates.
            var otherDbs = Directory.GetFiles(Path.GetDirectoryName(catalogPath), "*.s3db");
            //Create the new catalog db.
            CopyRepositoryFile(catalogPath);

            SetCatalogAccess(catalogPath);
            //Find the last db that did not throw an exception when the version was read from it and is containing a viable AppVersion to merge
            var target = new UserCatalogContext();
            target.MetaData = new CatalogMetaData()
                                  {
                                      LastUsed = DateTime.Now,
                                      Version = ServiceManager.Get<ApplicationService>().Version
                                  };
            
            if (otherDbs.Any())
            {
                List<LegacyCatalogContext> legacyDbs = new List<LegacyCatalogContext>();
                // GetSourceDb returns the chosen readable catalog and fills legacyDbs with every
                // file it could not read that way.
                var selectedSourceDb = GetSourceDb(otherDbs, ref legacyDbs);
                if (selectedSourceDb == null)
                {
                    if (legacyDbs.Count > 0)
                    {
                        // Only the most recently used legacy catalog is imported: its user plugins
                        // and non-built-in chains are converted, and each is added only when the
                        // Create call reports it as new, so entries the target already has are not
                        // duplicated.
                        LegacyCatalogContext legacyDb = legacyDbs.OrderByDescending(c => c.MetaData.LastUsed).FirstOrDefault();
                        foreach (PluginDef userPlugin in legacyDb.GetPlugins().Where(c => c is UserPluginDef))
                        {
                            bool isNew;
                            var pluginDef = target.CreatePluginDefinition(userPlugin, out isNew);
                            if (isNew)
                            {
                                target.ChainRepositoryDataManager.AddPluginDefinition(pluginDef);
                            }
                        }
                        foreach (ChainDef chainDef in legacyDb.GetChains().Where(c=>!c.IsBuiltIn))
                        {
                            bool isNew;
                            var chainDef1 = target.CreateChainDefinition(chainDef, out isNew);
                            if (isNew)
                            {
                                target.ChainRepositoryDataManager.AddChainDefinition(chainDef1);
                            }
                        }
                    }
                }
                else
                {
                     Merge(selectedSourceDb);
                }
            }
        }

        /// <summary>
        /// Grants the built-in Users group full control over the catalog file; any failure is
        /// traced and logged and otherwise ignored, leaving the file's permissions unchanged.
        /// </summary>
        private void SetCatalogAccess(string catalogPath)
        {
            if (_triedSetCatalog)
                return;
            try
            {
                _triedSetCatalog = true;
                SecurityIdentifier users = new SecurityIdentifier(
                    System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
                FileSecurity fileSecurity = File.GetAccessControl(catalogPath);

                fileSecurity.AddAccessRule(new FileSystemAccessRule(users,
                                                      FileSystemRights.FullControl,
                                                      AccessControlType.Allow));
                fileSecurity.AddAccessRule(new FileSystemAccessRule(users,
                                                      FileSystemRights.FullControl,
                                                      AccessControlType.Allow));
                File.SetAccessControl(catalogPath, fileSecurity);               
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Warning, "Failed to Set catalog access: {0}", ex.Message);
                ServiceLog.Error(ex);
                // just give up
            }
        }

        /// <summary>
        /// Chooses the source for CatalogMerger: a file qualifies only if its first
        /// MetaDataDefinition has a version no newer than the running application, and among the
        /// qualifying files the one with the latest LastUsed wins. With the application at 5.0,
        /// files A (4.2), B (6.1) and C (5.0, used after A) select A, skip B, then replace A with
        /// C. Any exception while opening a file or reading its metadata, such as a missing
        /// metadata row or an unparsable version, adds that file to legacyDbs instead.
        /// </summary>
        private ReadOnlyCatalogContext GetSourceDb(IEnumerable<string> oldDbFilesPaths, ref List<LegacyCatalogContext> legacyDbs)
        {
            ReadOnlyCatalogContext selectedSource = null;
            foreach (var oldDbFilePath in oldDbFilesPaths)
            {
                try
                {
                    var tempContext = new ReadOnlyCatalogContext(oldDbFilePath);
                    if (selectedSource == null)
                    {
                        var metaData = tempContext.ChainRepositoyService.GetAllEntities<MetaDataDefinition>().First();

                        Version dbVersion= new Version(metaData.Version);
                        if (dbVersion <= ServiceManager.Get<ApplicationService>().Version)
                        {
                            selectedSource = tempContext;
                        }
                    }
                    else
                    {
                        if (selectedSource.ChainRepositoyService.GetAllEntities<MetaDataDefinition>().First().LastUsed < tempContext.ChainRepositoyService.GetAllEntities<MetaDataDefinition>().First().LastUsed &&
                            new Version(tempContext.ChainRepositoyService.GetAllEntities<MetaDataDefinition>().First().Version) <= ServiceManager.Get<ApplicationService>().Version)
                        {
                            selectedSource = tempContext;
                        }
                    }
                }
                catch (Exception)
                {
                    legacyDbs.Add(new LegacyCatalogContext(oldDbFilePath));
                }
            }
            return selectedSource;
        }

        /// <summary>
        /// Merges into a fresh UserCatalogContext of its own, separate from the one
        /// InitializeAndMerge created.
        /// </summary>
        private void Merge(ReadOnlyCatalogContext selectedSourceDb)
        {
            var target = new UserCatalogContext();
            CatalogMerger catalogMerger = new CatalogMerger(target, selectedSourceDb);
            catalogMerger.Merge();
        }
    }
}
