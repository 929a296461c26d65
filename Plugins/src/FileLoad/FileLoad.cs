using System;
using Data;

namespace Plugins.FileLoad
{
    /// <summary>
    /// Loaded plugins of this type are used to load different file formats into the datastore
    /// </summary>
    public interface IFileLoader : IPlugin
    {
        void LoadFile(String path, ProjectState projectState);
        bool CanLoad(String path);
    }

    /// <summary>
    /// AllowMultiple lets one class register several loaders.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class FileLoaderAttribute : PluginAttribute
    {
        /// <summary>
        /// Priority defaults to 5.0. Without a feature name no licence feature is needed; without
        /// availableInViewer the loader is not offered in the reader.
        /// </summary>
        public FileLoaderAttribute(string name, string fileExtensions, string loaderGuid, string requiredFeatureName = null, bool availableInViewer = false)
            : this(name, fileExtensions, loaderGuid, 5.0f, requiredFeatureName, availableInViewer) { }

        public FileLoaderAttribute(string name, string fileExtensions, string loaderGuid, float priority, string requiredFeatureName = null, bool availableInViewer = false)
            : base(name)
        {
            FileExtensions = fileExtensions;
            // A null or malformed GUID string makes the Guid constructor throw when the attribute
            // is instantiated.
            Guid = new Guid(loaderGuid);
            Priority = priority;
            AvailableInViewer = availableInViewer;
            LicenseFeatureName = requiredFeatureName;
            // Every attribute built here starts as a real loader; only the public setter clears
            // it.
            IsRealLoader = true;
        }

        public string FileExtensions { get; private set; }
        public Guid Guid { get; private set; }
        public float Priority { get; private set; }
        public string LicenseFeatureName { get; private set; }
        public bool AvailableInViewer { get; private set; }
        public bool IsRealLoader { get; set; }
    }
}
