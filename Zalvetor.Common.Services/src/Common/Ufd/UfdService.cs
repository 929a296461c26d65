using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zalvetor.Common.Services.Common.Ufd
{
    /// <summary>
    /// Writes .ufd files in the layout UfdFile reads.
    /// </summary>
    public class UfdService
    {
        /// <summary>
        /// Separates the parts of a split image in ImageData.Path.
        /// </summary>
        public const string PARTS_SEPARATOR = "\r\n";

        /// <summary>
        /// Writes the General section (Device, FullName = model, ExtractionMethod, ExtractionType,
        /// UfdVer), a Dumps line per image (image name = its file, relative to the .ufd file when it
        /// lies beside it), a section per image with its Type and own properties, the MD5 and
        /// SHA256 sections, and for a split image a section named after its first part with
        /// PartsCount and Part1..PartN. An existing file is replaced.
        /// </summary>
        public void CreateUfdFile(string deviceName, string model, string extractionMethod, string extractionType,
                                  IEnumerable<ImageData> images, string ufdPath, string ufdVersion = "1.2")
        {
            var baseDirectory = Path.GetDirectoryName(Path.GetFullPath(ufdPath));
            var imageList = images != null ? images.Where(i => i != null).ToList() : new List<ImageData>();
            var text = new StringBuilder();

            text.AppendLine("[" + UfdFile.GENERAL_SECTION + "]");
            AppendProperty(text, "Device", deviceName);
            AppendProperty(text, "FullName", model);
            AppendProperty(text, "ExtractionMethod", extractionMethod);
            AppendProperty(text, "ExtractionType", extractionType);
            AppendProperty(text, "UfdVer", ufdVersion);

            var files = new Dictionary<ImageData, string[]>();
            foreach (var image in imageList)
            {
                files[image] = (image.Path ?? string.Empty)
                    .Split(new[] { PARTS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => RelativePath(baseDirectory, p)).ToArray();
            }

            text.AppendLine("[Dumps]");
            foreach (var image in imageList)
            {
                AppendProperty(text, image.Image, files[image].FirstOrDefault());
            }

            foreach (var image in imageList)
            {
                text.AppendLine("[" + image.Image + "]");
                AppendProperty(text, "Type", image.UfdType.ToString());
                foreach (var property in image.UfdSection.Where(p => p.Name != "Type"))
                {
                    AppendProperty(text, property.Name, property.Value);
                }

                if (image.IsSplit && files[image].Length > 0)
                {
                    text.AppendLine("[" + files[image][0] + "]");
                    AppendProperty(text, "PartsCount", files[image].Length.ToString());
                    for (int i = 0; i < files[image].Length; i++)
                    {
                        AppendProperty(text, "Part" + (i + 1), files[image][i]);
                    }
                }
            }

            AppendHashes(text, "MD5", imageList.Where(i => !string.IsNullOrEmpty(i.MD5)), i => i.MD5, files);
            AppendHashes(text, "SHA256", imageList.Where(i => !string.IsNullOrEmpty(i.SHA256)), i => i.SHA256, files);

            File.WriteAllText(ufdPath, text.ToString(), Encoding.UTF8);
        }

        private static void AppendHashes(StringBuilder text, string section, IEnumerable<ImageData> images,
                                         Func<ImageData, string> hash, Dictionary<ImageData, string[]> files)
        {
            var hashed = images.Where(i => files[i].Length > 0).ToList();
            if (hashed.Count == 0)
            {
                return;
            }

            text.AppendLine("[" + section + "]");
            foreach (var image in hashed)
            {
                AppendProperty(text, files[image][0], hash(image));
            }
        }

        private static void AppendProperty(StringBuilder text, string name, string value)
        {
            text.AppendLine(string.Format("{0}={1}", name, value ?? string.Empty));
        }

        /// <summary>
        /// "C:\cases\x\dump.bin" with the .ufd file in "C:\cases\x" gives "dump.bin"; a file
        /// elsewhere keeps its full path.
        /// </summary>
        private static string RelativePath(string baseDirectory, string path)
        {
            var fullPath = Path.GetFullPath(path);
            var prefix = baseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                       ? fullPath.Substring(prefix.Length)
                       : fullPath;
        }
    }
}
