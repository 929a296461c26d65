/*
 * Stores each thumbnail as its own file in a folder, using the id as the file name. Adding ignores
 * empty input and never overwrites an existing file, while reading returns the whole file or null.
 * Clear deletes the folder with its files, and both Save overloads do nothing.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Zalvetor.Logger;

namespace Common.WPF.Services.Thumbnail
{
    public class FilesystemContainer : IThumbnailContainer
    {
        private readonly string _path;

        public FilesystemContainer(string folderFilePath, int size = 80)
        {
            _path = folderFilePath;
            ThumbnailSize = size;
            Id = Guid.NewGuid();
            // Directory.CreateDirectory does nothing for a folder that already exists, so an
            // existing folder keeps its thumbnails.
            if (!File.Exists(_path))
            {
                LoggerService.WriteDebug("Creating new thumbnails folder: '{0}'", _path);
                Directory.CreateDirectory(_path);
            }
        }

        public Guid Id { get; private set; }

        public int ThumbnailSize { get; private set; }

        public string DirectoryPath
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// Null or empty images and blank ids are ignored. When a file for the id already exists,
        /// the first image stored is kept. Failures are logged and not thrown.
        /// </summary>
        public void AddThumbnail(string id, byte[] image)
        {
            try
            {
                if (image == null ||
                    image.Length == 0 ||
                    String.IsNullOrWhiteSpace(id))
                {
                    return;
                }
                // The id becomes the file name inside the folder, so it must be valid as a file
                // name.
                var filename = Path.Combine(_path, id);
                if (File.Exists(filename))
                {
                    return;
                }
                using (var fs = File.Create(filename))
                {
                    fs.Write(image, 0, image.Length);
                }
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Failed to save thumbnail in container, {0}", ex);
            }
        }

        /// <summary>
        /// Returns null when no file exists for the id. Unlike AddThumbnail, I/O errors here
        /// propagate to the caller.
        /// </summary>
        public byte[] GetThumbnail(string id)
        {
            var fileName = Path.Combine(_path, id);
            if (File.Exists(fileName))
            {
                using (FileStream fs = File.Open(fileName, FileMode.Open))
                {
                    byte[] image = new byte[fs.Length];
                    fs.Read(image, 0, image.Length);
                    return image;
                }
            }
            return null;
        }

        public void Save(string path)
        {

        }

        public void Save(Stream stream)
        {
        }

        /// <summary>
        /// Only the constructor creates the folder. After Clear, AddThumbnail fails into its logged
        /// error path until a new container is built.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (Directory.Exists(_path))
                {
                    Directory.Delete(_path, true);
                }
            }
            catch (Exception ex)
            {
                LoggerService.WriteError("Failed to clear Thumbnail Container , {0}", ex);
            }
        }
    }
}
