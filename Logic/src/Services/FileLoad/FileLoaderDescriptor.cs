/*
 * Describes one file loader plugin, read-only to callers: its instance, display name, GUID,
 * priority, licence feature, viewer and real-loader flags, and the extensions it accepts, parsed
 * once from a single semicolon-separated string.
 */
using System.Linq;
using Plugins.FileLoad;

namespace Logic.Services.FileLoad
{
    public class FileLoaderDescriptor
    {
        public FileLoaderDescriptor(IFileLoader loader, string name, string fileExtensions, System.Guid guid, float priority, string requiredFeatureName, bool availableInViewer, bool isRealLoader)
        {
            Loader = loader;
            Name = name;
            FileExtensions = fileExtensions;
            Guid = guid;
            Priority = priority;
            LicenseFeatureName = requiredFeatureName;
            AvailableInViewer = availableInViewer;
            IsRealLoader = isRealLoader;
            // Splits on semicolons, drops empty pieces and trims each one, so "*.jpg; *.png;"
            // becomes "*.jpg" and "*.png"; a null extensions string throws here.
            var extensionStrings = FileExtensions.Split(new []{";"}, System.StringSplitOptions.RemoveEmptyEntries);
            
            Extensions = extensionStrings.Select(x => x.Trim()).ToArray();
        }

        public IFileLoader Loader { get; private set; }
        public string Name { get; private set; }
        public string FileExtensions { get; private set; }
        public string[] Extensions { get; private set; }
        public System.Guid Guid { get; private set; }

        public float Priority { get; private set; }

        public string LicenseFeatureName { get; private set; }
        public bool AvailableInViewer { get; private set; }
        public bool IsRealLoader { get; private set; }
    }
}
