using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Data.Fields;
using Data.Models;
using ReportBase.ReportSet;
using ReportBase.ReportSet.SaveLinksHelper;
using Utils.ExceptionExtension;
using Zalvetor.Common.Services.Interfaces;

namespace ReportBase
{
    /// <summary>
    /// The report's settings beside its options, its progress tasks and the copies of the files
    /// that it refers to (under "files" in the report's folder, thumbnails under "thumbnails").
    /// </summary>
    public abstract partial class Report
    {
        /// <summary>
        /// The folder, under the report's folder, that the referred files are copied to.
        /// </summary>
        public const string FilesFolder = "files";

        public const string ThumbnailsFolder = "thumbnails";

        private const int ThumbnailSize = 100;

        private IEnumerable<AdditionalField> _additionalFields = new AdditionalField[0];

        private bool _hasSubFolder = true;

        /// <summary>
        /// The folders of copies that the last SaveDataFiles created, so that a rollback removes them.
        /// </summary>
        private readonly List<string> _createdFolders = new List<string>();

        /// <summary>
        /// The case information written into the report.
        /// </summary>
        public IEnumerable<AdditionalField> AdditionalFields
        {
            get { return _additionalFields; }
            set { _additionalFields = value ?? new AdditionalField[0]; }
        }

        /// <summary>
        /// The name of the report's main file: its file name with the kind's directory name as
        /// extension, e.g. "report.xml".
        /// </summary>
        public virtual string ReportFile
        {
            get { return string.Format("{0}.{1}", FileName, ReportInfo.DirectoryName); }
        }

        /// <summary>
        /// Whether the report is written into a folder of its own under the chosen one.
        /// </summary>
        public bool HasSubFolder
        {
            get { return _hasSubFolder; }
            set { _hasSubFolder = value; }
        }

        /// <summary>
        /// The package the report's folder is stored into, when it is packed as it is written.
        /// </summary>
        public IZipFile ZipFile { get; set; }

        /// <summary>
        /// Set when Set is given, so a report that keeps what it built knows to build it anew.
        /// </summary>
        public bool SetChanged { get; set; }

        /// <summary>
        /// Whether items keep the order they were read in, instead of the sortings chosen in the
        /// tables.
        /// </summary>
        public bool DefaultSortings { get; set; }

        /// <summary>
        /// Whether the addresses found for locations are written beside them.
        /// </summary>
        public bool IncludeMapAddress { get; set; }

        /// <summary>
        /// Copies each option's value to the report's writable property of the option's key, e.g.
        /// the option "SplitHtml" to SplitHtml. Values saved as text are converted.
        /// </summary>
        protected void ApplyConfigurationOptions()
        {
            foreach (var option in ConfigurationOptions)
            {
                if (option == null || string.IsNullOrEmpty(option.DbKey) || option.Value == null)
                {
                    continue;
                }
                var property = GetType().GetProperty(option.DbKey, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite || property.GetSetMethod() == null)
                {
                    continue;
                }
                try
                {
                    var value = option.Value;
                    if (!property.PropertyType.IsInstanceOfType(value))
                    {
                        if (!(value is IConvertible) || !typeof(IConvertible).IsAssignableFrom(property.PropertyType))
                        {
                            continue;
                        }
                        value = Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    property.SetValue(this, value, null);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        /// <summary>
        /// A task that runs over items and tells the progress: of the whole report, one step an
        /// item, or, for a sub task, in percent of total (the items' count when not given), counting
        /// from firstIndex.
        /// </summary>
        public ReportTask<T> CreateTask<T>(string title, IEnumerable<T> items, bool isSubTask = false, int total = -1, int firstIndex = 0)
        {
            return new ReportTask<T>(this, title, items, isSubTask, total, firstIndex);
        }

        /// <summary>
        /// The encoder that writes images of the format, or null when there is none.
        /// </summary>
        public static ImageCodecInfo GetImageEncoder(ImageFormat format)
        {
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
        }

        /// <summary>
        /// Copies the files that the reported items refer to into the report's folder: the tagged,
        /// carved, infected and manual evidence files and the files of the models' fields (e.g.
        /// attachments, photos, recordings). Each copy is found again by the file's id and by the
        /// id of the model that holds it (SaveLinksHelper.Helper). With thumbnails, a small JPEG
        /// is also written for each image.
        /// </summary>
        protected void SaveDataFiles(bool withThumbnails)
        {
            Helper.Clear();
            if (Set == null)
            {
                return;
            }
            var filesFolder = Path.Combine(TargetPath, FilesFolder);
            _createdFolders.Clear();
            _createdFolders.AddRange(new[] { filesFolder, Path.Combine(TargetPath, ThumbnailsFolder) }.Where(f => !Directory.Exists(f)));

            var files = new List<Tuple<ExportedNode, string>>();
            foreach (var group in Set.ActiveTaggedNodeGroups)
            {
                files.AddRange(group.Select(n => Tuple.Create(n, Path.Combine(filesFolder, SafeName(group.Tag ?? "Files")))));
            }
            files.AddRange(Set.InfectedNodes.Select(n => Tuple.Create((ExportedNode)n, Path.Combine(filesFolder, "Infected"))));
            files.AddRange(Set.ActiveManualEvidenceGroups.SelectMany(g => g).Select(n => Tuple.Create((ExportedNode)n, Path.Combine(filesFolder, "ManualEvidence"))));

            var modelFiles = new List<Tuple<NodeField, string>>();
            foreach (var group in Set.ModelGroups)
            {
                foreach (var model in group.Cast<object>().OfType<Model>())
                {
                    foreach (var field in model.GetFields(true).Select(f => f.Value).OfType<NodeField>())
                    {
                        if (field.Value != null)
                        {
                            var owner = field.Owner ?? model;
                            modelFiles.Add(Tuple.Create(field, Path.Combine(filesFolder, SafeName(owner.GetType().Name))));
                        }
                    }
                }
            }

            int total = files.Count + modelFiles.Count;
            int done = 0;
            OnSubTaskShowChanged(true);
            try
            {
                foreach (var file in files)
                {
                    if (Canceled)
                    {
                        return;
                    }
                    Save(file.Item1, file.Item2);
                    if (file.Item1.SavingError != null && file.Item1.SavingError.IsNotEnoughSpace())
                    {
                        IsFailed = true;
                        ErrorMessage = file.Item1.SavingError.Message;
                        return;
                    }
                    if (withThumbnails)
                    {
                        SaveThumbnail(file.Item1);
                    }
                    OnSubTaskProgressChanged(file.Item1.Node.Name, ++done * 100 / total);
                }
                foreach (var file in modelFiles)
                {
                    if (Canceled)
                    {
                        return;
                    }
                    var exported = new ExportedNode(file.Item1.Value);
                    Save(exported, file.Item2);
                    if (exported.SavedPath != null && file.Item1.Owner != null && Helper.GetPath(file.Item1.Owner.Id) == null)
                    {
                        Helper.SetPath(file.Item1.Owner.Id, exported.SavedPath, exported.RelativePath);
                    }
                    if (withThumbnails)
                    {
                        SaveThumbnail(exported);
                        var thumbnail = Helper.GetThumbnailPath(exported.Node.Id);
                        if (thumbnail != null && file.Item1.Owner != null)
                        {
                            Helper.SetThumbnailPath(file.Item1.Owner.Id, thumbnail.Item1, thumbnail.Item2);
                        }
                    }
                    OnSubTaskProgressChanged(exported.Node.Name, ++done * 100 / total);
                }
            }
            finally
            {
                OnSubTaskShowChanged(false);
            }
        }

        /// <summary>
        /// Copies the node's content into the folder (a file once copied is not copied again) and
        /// keeps where it went, its hashes (as the set asks for them) and any error on the node.
        /// </summary>
        protected void Save(ExportedNode node, string folder)
        {
            try
            {
                var saved = Helper.GetPath(node.Node.Id);
                string path;
                if (saved != null && File.Exists(saved.Item1))
                {
                    path = saved.Item1;
                }
                else
                {
                    Directory.CreateDirectory(folder);
                    path = GetFreePath(folder, SafeName(string.IsNullOrWhiteSpace(node.Name) ? node.Node.Id.ToString() : node.Name));
                    using (var target = File.Create(path))
                    {
                        if (node.Node.Data != null)
                        {
                            node.Node.Data.Seek(0, SeekOrigin.Begin);
                            node.Node.Data.CopyTo(target);
                        }
                    }
                }
                node.SavedPath = path;
                node.RelativePath = GetRelativePath(path);
                Helper.SetPath(node.Node.Id, node.SavedPath, node.RelativePath);
                if (Set != null && Set.CalculateMd5)
                {
                    node.MD5Hash = ComputeHash(MD5.Create(), path);
                }
                if (Set != null && Set.CalculateSha256)
                {
                    node.SHA256Hash = ComputeHash(SHA256.Create(), path);
                }
            }
            catch (Exception ex)
            {
                node.SavingError = ex;
            }
        }

        private void SaveThumbnail(ExportedNode node)
        {
            if (node.SavedPath == null || !node.Tags.Contains("Image") || Helper.GetThumbnailPath(node.Node.Id) != null)
            {
                return;
            }
            try
            {
                using (var image = Image.FromFile(node.SavedPath))
                {
                    double scale = Math.Min(1.0, (double)ThumbnailSize / Math.Max(image.Width, image.Height));
                    int width = Math.Max(1, (int)(image.Width * scale));
                    int height = Math.Max(1, (int)(image.Height * scale));
                    using (var thumbnail = new Bitmap(image, width, height))
                    {
                        var folder = Path.Combine(TargetPath, ThumbnailsFolder);
                        Directory.CreateDirectory(folder);
                        var path = GetFreePath(folder, Path.GetFileNameWithoutExtension(node.SavedPath) + ".jpg");
                        thumbnail.Save(path, ImageFormat.Jpeg);
                        node.ThumbnailSavedPath = path;
                        node.ThumbnailPath = GetRelativePath(path);
                        Helper.SetThumbnailPath(node.Node.Id, node.ThumbnailSavedPath, node.ThumbnailPath);
                    }
                }
            }
            catch (Exception)
            {
                // A file that is not a readable image gets no thumbnail.
            }
        }

        private string GetRelativePath(string path)
        {
            var root = Path.GetFullPath(TargetPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length) : full;
        }

        private static string GetFreePath(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            for (int i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(folder, string.Format("{0}({1}){2}", Path.GetFileNameWithoutExtension(name), i, Path.GetExtension(name)));
            }
            return path;
        }

        private static string SafeName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var safe = new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
            return safe.Length == 0 ? "_" : safe;
        }

        private static string ComputeHash(HashAlgorithm algorithm, string path)
        {
            using (algorithm)
            using (var stream = File.OpenRead(path))
            {
                return string.Join("", algorithm.ComputeHash(stream).Select(b => b.ToString("x2")).ToArray());
            }
        }

        /// <summary>
        /// Runs an action over items one after another and tells the report's progress as it
        /// goes; a sub task is shown while it runs and hidden when disposed. The items are all run
        /// even when the report is canceled: the action checks Canceled.
        /// </summary>
        public class ReportTask<T> : IDisposable
        {
            private readonly Report _report;
            private readonly string _title;
            private readonly IEnumerable<T> _items;
            private readonly bool _isSubTask;
            private readonly int _total;
            private readonly int _firstIndex;

            internal ReportTask(Report report, string title, IEnumerable<T> items, bool isSubTask, int total, int firstIndex)
            {
                _report = report;
                _title = title;
                _items = items;
                _isSubTask = isSubTask;
                _total = total;
                _firstIndex = firstIndex;
                if (_isSubTask)
                {
                    _report.OnSubTaskShowChanged(true);
                }
            }

            public void Run(Action<T> action)
            {
                var items = _items as ICollection<T> ?? _items.ToList();
                int total = _total > 0 ? _total : items.Count;
                int index = _firstIndex;
                foreach (var item in items)
                {
                    action(item);
                    index++;
                    if (_isSubTask)
                    {
                        _report.OnSubTaskProgressChanged(_title, total == 0 ? 100 : Math.Min(100, index * 100 / total));
                    }
                    else
                    {
                        _report.OnProgressChanged(_title, 1);
                    }
                }
            }

            public void Dispose()
            {
                if (_isSubTask)
                {
                    _report.OnSubTaskShowChanged(false);
                }
            }
        }
    }
}
