using Data;
using Logic.Services.Plugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Logic.Services.Project;
using Plugins.FileLoad;
using Services;
using Services.Application;
using Services.Trace;

namespace Logic.Services.FileLoad
{
    public static class FileLoadService
    {
        #region Events

        /// <summary>
        /// A delegate for all the file load events
        /// </summary>
        /// <param name="e">The event arguments</param>
        public delegate void FileLoadDelegate(FileLoadEventArgs e);
        /// <summary>
        /// A delegate for all the file load failed event 
        /// </summary>
        /// <param name="e">The event arguments</param>
        public delegate void FileLoadFailedDelegate(FileLoadFailedEventArgs e);
        /// <summary>
        /// The file load started event
        /// </summary>
        public static event FileLoadDelegate FileLoadStarted;
        /// <summary>
        /// The file load completed successfully event
        /// </summary>
        public static event FileLoadDelegate FileLoaded;
        /// <summary>
        /// The file load failed event
        /// </summary>
        public static event FileLoadFailedDelegate FileLoadError;
        /// <summary>
        /// Event that is fired every time the file load status changes (using the IsLoadingProperty)
        /// </summary>
        public static event Action LoadStatusChanged;




        #endregion

        //Is the service loading something (i.e. NOT Initializing, but actually trying to load a file)

        /// <summary>
        /// Is the service loading something (i.e. NOT Initializing, but actually trying to load a file)
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;

                //Inform that the load status changed
                if (LoadStatusChanged != null)
                    LoadStatusChanged();
            }
        }
        /// <summary>
        /// Is the service initialized? Initialization will load all the loaders and initialize them if needed.
        /// </summary>
        public static bool IsInitialized { get { return _isInitialized; } }

        static FileLoaderDescriptor[] _fileLoaders;

        /// <summary>
        /// Gets all the file loaders available
        /// </summary>
        public static IEnumerable<FileLoaderDescriptor> AvailableFileLoaders
        {
            get
            {
                foreach (var loader in _fileLoaders)
                {
                    if(loader.LicenseFeatureName != null && !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(loader.LicenseFeatureName))
                        continue;

                    if (loader.AvailableInViewer || !ServiceManager.Get<ApplicationService>().IsUFEDReader)
                        yield return loader;
                }
            }
        }

        static bool _isLoading;

        static bool _isInitialized;

        /// <summary>
        /// Initialized the file loader service. This loads all the loaders and initializes them if needed
        /// </summary>
        public static void Initialize()
        {
            //We're not loading, since we're not loading any files
            IsLoading = false;

            _isInitialized = false;

            //Try to load all the probably available file loaders
            var availableLoadersDescriptors = new List<FileLoaderDescriptor>();

            var loaderTypes = PluginsService.GetAvailablePlugins<IFileLoader>();
            foreach (var type in loaderTypes)
            {
                IFileLoader typeInstance = PluginsService.LoadPlugin<IFileLoader>(type);
                //There should only be one attribute
                foreach (FileLoaderAttribute attribute in type.GetCustomAttributes(typeof (FileLoaderAttribute), true))
                {
                    availableLoadersDescriptors.Add(new FileLoaderDescriptor(typeInstance, attribute.Name, attribute.FileExtensions, attribute.Guid, attribute.Priority, attribute.LicenseFeatureName, attribute.AvailableInViewer, attribute.IsRealLoader));
                }

            }
            
            availableLoadersDescriptors.Sort((x,y)=> x.Priority.CompareTo(y.Priority));

            _fileLoaders = availableLoadersDescriptors.ToArray();

            _isInitialized = true;
        }

        /// <summary>
        /// Load a file using a specific file load service
        /// </summary>
        /// <param name="path">The path of the file to load</param>
        /// <param name="fileLoaderGuid">The GUID of the file loader to use</param>
        /// <returns>The project state whose root is the loaded file</returns>
        public static ProjectState LoadFile(string path, Guid fileLoaderGuid)
        {
            var loader = GetLoader(fileLoaderGuid);
            
            TraceService.Trace(TraceLevel.Verbose, "Loading file: {0} using {1} loader ({2})", path, loader != null ? loader.Name : "", fileLoaderGuid);

            IsLoading = true;

            ProjectState projectState = ProjectService.CreateNewProject();
            projectState.LoaderGuid = fileLoaderGuid;
            projectState.FilePath = path;

            //Actually load the file

            try
            {
                if (FileLoadStarted != null)
                    FileLoadStarted(new FileLoadEventArgs(projectState));

                if (loader == null)
                    throw new ArgumentException(string.Format("Can't find loader for GUID {0}", fileLoaderGuid));

                //Actual loading
                loader.Loader.LoadFile(path, projectState);
                IsLoading = false;

                //Inform the load has finished
                if (FileLoaded != null)
                    FileLoaded(new FileLoadEventArgs(projectState));

                IsLoading = false;

                return projectState;
            }
            catch
            {
                IsLoading = false;

                //Inform the load has failed
                if (FileLoadError != null)
                    FileLoadError(new FileLoadFailedEventArgs(projectState.Guid));

                //Close the opened project state
                ProjectService.CloseProject(projectState.Guid);

                throw;
            }
        }

        public static FileLoaderDescriptor GetLoader(Guid loaderGuid)
        {
            foreach (var loader in _fileLoaders)
                if (loader.Guid == loaderGuid)
                    return loader;

            return null;
        }

        public static FileLoaderDescriptor GetLoaderDescriptor(string path)
        {
            var extension = (Path.GetExtension(path) ?? string.Empty).ToLower();

            var loader = AvailableFileLoaders.FirstOrDefault(c => c.IsRealLoader && c.Extensions.Contains("*" + extension));

            if (loader == null)
                loader = AvailableFileLoaders.FirstOrDefault(c => c.Extensions.Contains("*.*"));

            return loader;
        }
    }
}
