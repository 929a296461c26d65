/*
 * Holds a zipped plugin package fully in memory and reads its plugin definition XML and its code
 * directory. Each operation reopens the zip over a fresh MemoryStream of the stored bytes, so
 * operations can be repeated and run in any order.
 */
using System;
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Services.Configuration;
using Logic.Services.Configuration.Legacy;
using System.IO;

namespace Logic.PluginVerify {
    public class PackagedPlugin {
        private byte[] _data;

        public PackagedPlugin(string pluginPath) {
            _data = File.ReadAllBytes(pluginPath);
        }

        /// <summary>
        /// Copies the stream in 1024-byte chunks until Read returns 0. The starting value of
        /// lastRead only lets the loop begin. A 2500-byte stream is read as 1024, 1024, 452, then
        /// 0.
        /// </summary>
        public PackagedPlugin(System.IO.Stream inputStream) {
            var ms = new MemoryStream();
            var data = new byte[1024];
            var lastRead = 1024;
            while (lastRead > 0) {
                lastRead = inputStream.Read(data, 0, data.Length);
                ms.Write(data, 0, lastRead);
            }
            _data = ms.ToArray();
        }


        public PluginDefinition GetPluginDef() {
            using (var zipFile = OpenZipFile()) {
                // plugindef.xml takes precedence. plugindefinition.xml is used only when it is
                // absent, and an exception is thrown when neither exists.
                var entry = zipFile.GetEntry("plugindef.xml");
                if (entry != null) {
                    //old version:
                    var reader = new PluginReader(zipFile.GetInputStream(entry));
                    using (var context = new CatalogContext()) {
                        bool updated;
                        return context.CreatePluginDefinition(reader.Read(), out updated);
                    }
                }
                else {
                    //new version:
                    entry = zipFile.GetEntry("plugindefinition.xml");
                    if (entry == null) throw new Exception("Bad plugin format (plugindef.xml not found).");
                    var reader = new PluginReader(zipFile.GetInputStream(entry));
                    var context = new CatalogContext();
                    bool updated = false;
                    return context.CreatePluginDefinition(reader.Read(), out updated);
                }
            }
        }

        private ZipFile OpenZipFile() {
            return new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(_data));
        }

        public string ExtractCodeTo(string targetPath) {
            using (var zipFile = OpenZipFile()) {
                var codeEntry = zipFile.GetEntry("code/");
                // The package must contain an explicit code/ directory entry, not just files under
                // that prefix.
                if (codeEntry == null || !codeEntry.IsDirectory) throw new Exception("Bad plugin format (code directory not found).");
                var basePath = Path.GetFullPath(string.IsNullOrEmpty(targetPath) ? "." : targetPath);
                // The trailing separator stops a sibling such as plugins2 from passing the prefix
                // check against plugins.
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                foreach (ZipEntry entry in zipFile) {
                    // Every entry is checked, not only those under code/. A name like ../x
                    // resolves outside the base path and aborts before anything is written.
                    var entryPath = Path.GetFullPath(Path.Combine(basePath, entry.Name));
                    if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        throw new Exception("Bad plugin format (invalid entry path).");
                }
            }
            var fastZip = new FastZip();
            var fn = Path.GetTempFileName();
            File.WriteAllBytes(fn, _data);
            fastZip.ExtractZip(fn, targetPath, "code/*");
            return Path.Combine(targetPath, "code");
        }
    }
}
