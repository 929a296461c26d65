// Stand-in, written for this project, for the TomTom trip-log library: the device maker's trip-log
// encryption is not in the sources, so DecryptFile refuses every file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Data;
using Data.Files;
using Data.Models.LocationModels;
using TomTomUtil;

namespace Zalvetor.Common.Decryption.TomTom
{
    public static class TomTomHelper
    {
        /// <summary>
        /// The trip logs of an export file: one File element, with the project Path, for each.
        /// </summary>
        public static TomTomFiles ImportFile(string path)
        {
            var root = XDocument.Load(path).Root;
            var files = new TomTomFiles();
            if (root != null)
            {
                files.TomTomFilesList.AddRange(root.Elements("File").Select(e => new TomTomFile((string)e.Attribute("Path"))));
            }
            return files;
        }

        /// <summary>
        /// The project's node at the file's path, or null when the project has none.
        /// </summary>
        public static Node GetNodeFromFile(ProjectState project, TomTomFile file)
        {
            return project.DataStore.FileSystems.SelectMany(fs => fs.GetAllNodes()).FirstOrDefault(n => n.AbsolutePath == file.Path);
        }

        public static List<Journey> DecryptFile(ProjectState project, Node node, TomTomFile file)
        {
            throw new NotSupportedException("The TomTom trip-log decryption is not available: " + file.Name);
        }
    }
}
