// Stand-in, written for this project: the trip logs listed in a TomTom export file.
using System.Collections.Generic;

namespace TomTomUtil
{
    public class TomTomFiles
    {
        public TomTomFiles()
        {
            TomTomFilesList = new List<TomTomFile>();
        }

        public List<TomTomFile> TomTomFilesList { get; private set; }
    }

    public class TomTomFile
    {
        public TomTomFile(string path)
        {
            Path = path ?? string.Empty;
        }

        /// <summary>The file's path in the project.</summary>
        public string Path { get; private set; }

        public string Name
        {
            get { return Path.Substring(Path.LastIndexOf('/') + 1); }
        }
    }
}
