/*
 * Loads any file as one flat binary image into the project state. LoadFile names the project after
 * the file and picks the device, full name and image name from the FileLoaderMetaData attribute
 * whose type matches the lowercased extension, keeping the field defaults when none matches.
 * LoadImage then maps the whole file as a single memory chunk and appends the image to the data
 * store.
 */
using System;
using System.IO;
using System.Linq;
using Data;
using Data.Files;
using Data.Memory;
using Plugins.FileLoad;
using Utils.Streams;
using Image = Data.Files.Image;

namespace Logic.Services.FileLoad.Loaders.Binary {

    // LoadFile reads back only the FileLoaderMetaData attributes, matching their first argument
    // against the file extension with its leading dot.
    [FileLoader("Binary File (*.bin; *.*)", "*.*", "665bf293-313b-4ced-bbf3-c45dd625c50f", 0.3f, "PhysicalFileLoader")]
    [FileLoader("UFED Report (*.xml)", "*.xml", "230AC527-6DBF-4FDF-8994-5D0BA3BA2595", null)]
    [FileLoader("UFED Report Package (*.ufdr)", "*.ufdr", "9F46EBD2-70CB-11E1-9526-FC984824019B", null, true)]
    [FileLoaderMetaData(".ufdr", "REPORT", "UFED report package", "UFDR")]
    [FileLoader("Nokia PM (*.pm)", "*.pm", "43d431bc-de28-4a2c-a501-43cf1d379679", 0.4f, "PhysicalFileLoader")]
    [FileLoader("BlackBerry Backup File (*.ipd)", "*.ipd", "5d564dea-196c-48c6-80d0-961be8f01e54", 0.5f, "PhysicalFileLoader")]
    [FileLoader("BlackBerry Backup File (*.bbb)", "*.bbb", "6FB441E7-1930-4A21-AAE3-C2ADBA904DE0", 0.6f, "PhysicalFileLoader")]
    [FileLoader("Sony Ericsson GDFS (*.gdfs; *.bin)", "*.gdfs; *.bin", "2a822e88-d4d8-4729-8abf-f7f5024223a0", 0.7f, "PhysicalFileLoader")]
    [FileLoader("TomTom CFG (*.cfg)", "*.cfg", "b604a330-243a-47e9-9611-afc5ebc2ecbd", 0.8f, "PhysicalFileLoader")]
    [FileLoaderMetaData(".xml", "REPORT", "UFED report", "XML")]
    [FileLoader("All Files (*.*)", "*.*", "af5b030a-933c-459a-9159-297c39f0ac64", 0f, "PhysicalFileLoader")]
    [FileLoader("All Supported Files", "*.ufd; *.ufdx; *.pm; *.ipd; *.bbb; *.gdfs; *.cfg; *.urp; *.ucp; *.xml; *.ufdr", "d6abfc9a-1393-4a93-9290-65708d75e652", 1f, "PhysicalFileLoader", false, IsRealLoader = false)]
    [FileLoaderMetaData(".pm", "NOKPM", "Nokia", "PM")]
    [FileLoaderMetaData(".ipd", "BBIPD", "Blackberry", "IPDFile")]
    [FileLoaderMetaData(".bbb", "BB_BACKUP_BBB", "Blackberry Backup", "BackupFile")]
    [FileLoaderMetaData(".gdfs", "GDFS", "Sony Ericsson GDFS", "GDFS")]
    [FileLoaderMetaData(".cfg", "TOMTOM_CFG", "TomTom CFG", "")]
    internal class BinaryFileLoader : IFileLoader {
        #region private properties

        // Defaults when no metadata entry matches; each load starts from them.
        private string _device = "BINARY";
        private string _imageName = "Image";
        private string _fullName = string.Empty;

        #endregion

        #region IFileLoader implementation

        public void LoadFile(string path, ProjectState projectState) {
            projectState.Name = Path.GetFileNameWithoutExtension(path);
			// Path.GetExtension keeps the leading dot, so "a.XML" becomes ".xml" after ToLower and
			// matches the ".xml" entry, giving device "REPORT", full name "UFED report" and image
			// name "XML". An extension with no entry, such as ".dat", leaves the result null.
			var curPluginMetaData = (FileLoaderMetaDataAttribute)GetType()
                                                                .GetCustomAttributes(typeof(FileLoaderMetaDataAttribute), true)
                                                                .FirstOrDefault(c => ((FileLoaderMetaDataAttribute)c).Type == Path.GetExtension(path).ToLower());

            // Values are copied into locals, so a matching entry never overwrites the fields that
            // later loads fall back to.
            string device = _device, fullName = _fullName, imageName = _imageName;
            if (curPluginMetaData != null) {
                device = curPluginMetaData.Device;
                fullName = curPluginMetaData.FullName;
                imageName = curPluginMetaData.DumpName;
			}
            // Device and FullName are set before the image is read, so they are already on the
            // project state if LoadImage throws.
            projectState.Device = device;
            projectState.FullName = fullName;
            LoadImage(path, imageName, projectState);
        }

        // Accepts every path without opening the file or checking that it exists, so a missing or
        // unreadable file is only discovered when LoadImage opens it.
        public bool CanLoad(string path) {
            return true;
        }

        #endregion

        #region private methods

        // Exposes the entire file as one chunk running from offset 0 to the stream length, inside
        // a memory node that shares the image's name.
        private void LoadImage(string path, string imageName, ProjectState projectState) {
            var image = new Image(imageName, path);
            var stream = FileReader.ReadFile(path);
            var chunk = new Chunk(stream, 0, stream.Length);
            image.Memory = new MemoryNode(imageName, new[] { chunk });
            // Appends rather than replaces, so loading twice into one project state leaves two
            // images.
            projectState.DataStore.Images.Add(image);
        }

        #endregion
    }
}
