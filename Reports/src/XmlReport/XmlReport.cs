/*
 * Serializes a report set into one XML document, written as a single forward pass through an
 * XmlWriter held in a field. SaveInternal opens the root project element, calls the section
 * writers in a fixed order and closes the root itself. Decoded models, fields, nodes and metadata
 * items all come down to a few shared helpers that write attributes first and then CDATA values.
 * ExportedNodesHash on the set records which file nodes already have a full file element, so a
 * later node field writes only a reference to them. In regression mode a second document listing
 * every file system node is written afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Core;
using Data.Files;
using Data.Fields;
using Data.Memory;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Data.Tags;
using Logic.Services.Reports;
using ReportBase;
using ReportBase.ReportSet;
using SaveLinksHelper = ReportBase.ReportSet.SaveLinksHelper;
using Services;
using Services.Application;
using Services.Logger;
using Services.Translation;
using Utils;
using Utils.Collections;
using Utils.Data;
using Utils.ExceptionExtension;
using Utils.Types;
using ViewModels;
using EntityBookmark = Data.EntityBookmark;
using Node = Data.Files.Node;
using BitDefenderWrapper;

namespace Reports.XmlReport
{
    /// <summary>
    /// The report writes one XML file, named from FileName and ReportInfo.DirectoryName, plus
    /// copies of the files and models it refers to.
    /// </summary>
    [ReportInfo("xml")]
    public class XmlReport : Report
    {
        /// <summary>
        /// Shared by every Write method. SaveInternal and SaveRegression each assign it inside a
        /// using block, so it is only usable while one of them is running.
        /// </summary>
        private XmlWriter writer;
        /// <summary>
        /// SaveInternal produces the regression document only when this is non-empty, so the
        /// "regression" fallback in SaveRegression is not reached from that path.
        /// </summary>
        public string RegressionFileName { get; set; }

        /// <summary>
        /// Supplies the exclusion and entity-favourites managers used to filter bookmarks and
        /// instant messages.
        /// </summary>
        private readonly ReportService _reportService = ServiceManager.Get<ReportService>();

        /// <summary>
        /// The reader executable is copied into the report directory when the set asks for it; it
        /// lives in this subfolder unless the running application is the reader itself.
        /// </summary>
        private const string _ufedReaderFolder = "UFEDReader";
        private const string _ufedReaderFile = "UFEDReader.exe";

        /// <summary>
        /// Written as the reportVersion attribute of the root element.
        /// </summary>
        private const string REPORT_VERSION = "3.1.0.0";
        /// <summary>
        /// WriteProjectElement picks one of these two namespaces for the root element, depending on
        /// _mode.
        /// </summary>
        private const string SCHEMA_ADDRESS_REPORT = "http://pa.zalvetor.com/report/2.0";
        private const string SCHEMA_ADDRESS_REGTEST = "http://pa.zalvetor.com/regtest/2.0";
        /// <summary>
        /// Guid format "D" gives 32 lowercase hex digits split by hyphens into groups of 8, 4, 4, 4
        /// and 12.
        /// </summary>
        private const string GUID_FORMAT = "D";

        /// <summary>
        /// Values of the section attribute on metadata elements.
        /// </summary>
        private const string SECTION_ADDITIONAL_FIELDS = "Additional Fields";
        private const string SECTION_EXTRACTION_DATA = "Extraction Data";
        private const string SECTION_DEVICE_INFO = "Device Info";
        private const string SECTION_FILE = "File";
        private const string SECTION_FILE_METADATA = "MetaData";

        /// <summary>
        /// Day first, then month, four-digit year and 24-hour time. The "/" is the culture's date
        /// separator, which is a slash here because SaveInternal switches to the invariant culture
        /// before these values are formatted.
        /// </summary>
        private const string DatetimeFormat = "dd/MM/yyyy HH:mm:ss";

        /// <summary>
        /// Report writes only the report document. RegressionTest also writes the file-system dump,
        /// and the root namespace changes with it.
        /// </summary>
        public enum XmlReportMode
        {
            Report,
            RegressionTest
        }

        private XmlReportMode _mode;
        /// <summary>
        /// When set, this path replaces the computed report file name, so several devices can be
        /// written into the same file.
        /// </summary>
        private readonly string _overridePath;
        /// <summary>
        /// Root output directory passed to SaveInternal; _currentPath is rebuilt from it for each
        /// decoded model.
        /// </summary>
        private string _path;
        /// <summary>
        /// Position of the current model within its model group. WriteDecodedData resets it for
        /// each group and uses it to build _currentPath.
        /// </summary>
        private int _index;
        /// <summary>
        /// Working directory for the model being written. WriteMultiModelField extends it for
        /// nested models and restores it afterwards.
        /// </summary>
        private string _currentPath;
        /// <summary>
        /// When true, SaveRegression runs SaveDataFiles again after writing the regression
        /// document.
        /// </summary>
        private bool _saveDataFiles;
        /// <summary>
        /// Kept in a field so the finally block in SaveInternal can close it even if creating the
        /// writer or writing fails.
        /// </summary>
        private Stream _reportStream;

        /// <summary>
        /// saveDataFiles only matters in regression mode; see SaveRegression.
        /// </summary>
        public XmlReport(XmlReportMode mode, string overridePath, bool saveDataFiles = false)
        {
            _mode = mode;
            _overridePath = overridePath;
            _saveDataFiles = saveDataFiles;
        }

        /// <summary>
        /// Plain report mode with no override path and no extra data-file pass.
        /// </summary>
        public XmlReport() : this(XmlReportMode.Report, null, false)
        {

        }

        /// <summary>
        /// Virtual so a subclass can send the report somewhere other than the file system.
        /// FileMode.Create truncates an existing file of the same name.
        /// </summary>
        protected virtual Stream OpenReportFile(string file)
        {
            return File.Open(file, FileMode.Create);
        }

        /// <summary>
        /// Returns quietly on null. This is needed because the writer created over the stream does
        /// not close it when disposed (CloseOutput defaults to false).
        /// </summary>
        protected virtual void CloseReportFile(Stream stream)
        {
            if (stream == null) return;

            stream.Flush();
            stream.Dispose();
        }

        /// <summary>
        /// Saves the internal.
        /// 
        /// The XML report first copies all the files it refers to.
        /// 
        /// Technically XML report is writing to the XML stream as much as possible and storing references to all
        /// the data that it has to write (files, images, reconstructed data) and the stream is open until all the
        /// data is written.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>System.String.</returns>
        protected override IEnumerable<string> SaveInternal(string path)
        {
            // SaveInternal is an iterator, so this copy and everything after it runs only when the
            // caller starts enumerating. If copying is cancelled or fails, enumeration ends
            // without creating the XML file or yielding any path.
            SaveDataFiles(false);

            if (Canceled || IsFailed) yield break;

            // necessary for numbers and other values formatting
            var prev = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes how numbers, booleans and parsed dates turn into text,
            // so the output does not depend on the machine's locale. The previous culture is
            // restored once the document is written.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // if(_overridePath != null) will print multiple devices to file, no need for xml naming
            var xml = _overridePath ?? Path.Combine(TargetPath, string.Format("{0}.{1}", FileName, ReportInfo.DirectoryName));
            _path = path;
            _currentPath = path;
            // The reader executable goes into the output directory itself, next to the copied data
            // files.
            var ufedReader = Path.Combine(path, _ufedReaderFile);

            try
            {// will open the report xml file
                _reportStream = OpenReportFile(xml);
                // CheckCharacters is off, so the writer does not reject characters that are
                // invalid in XML; values are instead passed through StripInvalidCharacters before
                // they are written. UTF8Encoding(false) suppresses the byte order mark.
                using (writer = XmlWriter.Create(_reportStream, new XmlWriterSettings()
                {
                    Indent = true,
                    CheckCharacters = false,

                    Encoding = new UTF8Encoding(false) // don't write BOM
                }))
                {
                    // WriteProjectElement opens the root element and leaves it open. Every section
                    // below becomes its child, and the section order here is the element order in
                    // the file.
                    writer.WriteStartDocument();

                    WriteProjectElement();

                    ServiceLog.Info("Writing Case Information");
                    WriteCaseInformation();

                    ServiceLog.Info("Writing Additional Fields");
                    WriteAdditionalFields();

                    ServiceLog.Info("Writing Extraction Info");
                    WriteExtractionData();

                    ServiceLog.Info("Writing Device Info");
                    WriteDeviceInfo();

                    ServiceLog.Info("Writing Images");
                    WriteImages();

                    ServiceLog.Info("Writing Data Files");
                    // Tagged files are written before decoded data on purpose. Their node ids are
                    // then already in ExportedNodesHash, so node fields in decoded models only
                    // reference them instead of exporting and writing them again.
                    WriteTaggedFiles();

                    ServiceLog.Info("Writing Decoded Data");
                    WriteDecodedData();

                    ServiceLog.Info("Writing Manual Evidence");
                    WriteManualEvidence();

                    ServiceLog.Info("Writing Carved Files");
                    // Carved and infected files come after decoded data. A node that a decoded
                    // model already exported through a node field is therefore written again in
                    // full here.
                    WriteCarvedFiles();

                    ServiceLog.Info("Writing Infected Files");
                    WriteInfectedFiles();

                    ServiceLog.Info("Writing Entity Bookmarks");
                    WriteEntityBookmarks();

                    if (Set.IncludeUfedReader)
                    {
                        ServiceLog.Info("Writing UFEDReader");
                        WriteUfedReader(ufedReader);
                    }

                    if (Set.IncludeTranslations)
                    {
                        ServiceLog.Info("Writing Translations");
                        WriteTranslations();
                    }

                    // Closes the project element opened by WriteProjectElement.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            finally
            {
                // if was canceled remove driver file
                if (Canceled && File.Exists(ufedReader))
                    File.Delete(ufedReader);

                CloseReportFile(_reportStream);
            }

            Thread.CurrentThread.CurrentCulture = prev;

            // The regression document is written only after the main document is closed, because
            // it reuses the writer field.
            if (_mode == XmlReportMode.RegressionTest && !string.IsNullOrEmpty(RegressionFileName))
            {
                yield return SaveRegression();
            }

            // The main report path is yielded last, after the regression file when there is one.
            yield return xml;
        }

        /// <summary>
        /// The source is a relative path, so File.Copy resolves it against the process's current
        /// directory. An existing file at destenation is overwritten.
        /// </summary>
        private void WriteUfedReader(string destenation)
        {
            if (Canceled)
                return;

            var source = ServiceManager.Get<ApplicationService>().IsUFEDReader ? _ufedReaderFile : Path.Combine(_ufedReaderFolder, _ufedReaderFile);

            File.Copy(source, destenation, true);
        }

        /// <summary>
        /// Writes one translationData child per entry returned by TranslationService, in the order
        /// the service returns them.
        /// </summary>
        private void WriteTranslations()
        {
            writer.WriteStartElement("translations");

            var allTranslations = TranslationService.GetAllTranslationData();

            foreach (var translation in allTranslations)
                WriteTranslation(translation);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Boolean and enum attributes use ToString, so isTranslated reads "True" or "False".
        /// translatedText is written as an attribute value rather than as CDATA.
        /// </summary>
        private void WriteTranslation(KeyValuePair<ItemKey, TranslationData> translation)
        {
            writer.WriteStartElement("translationData");

            writer.WriteAttributeString("id", translation.Key.TargetItemId.ToString());
            writer.WriteAttributeString("propertyName", translation.Key.PropertyName);
            writer.WriteAttributeString("isTranslated", translation.Value.IsTranslated.ToString());
            writer.WriteAttributeString("sourceLanguage", translation.Value.SourceLanguage.ToString());
            writer.WriteAttributeString("targetLanguage", translation.Value.TargetLanguage.ToString());
            writer.WriteAttributeString("translatedText", translation.Value.TranslatedText);
            writer.WriteAttributeString("ownerId", translation.Value.OwnerID.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a second, separate file, RegressionFileName.xml in TargetPath. Because this
        /// writer is created from a path, disposing it closes the file. It returns an empty string
        /// instead of the path when the optional data-file pass is cancelled or fails.
        /// </summary>
        private string SaveRegression()
        {
            var xml = Path.Combine(TargetPath, string.Format("{0}.xml", string.IsNullOrEmpty(RegressionFileName) ? "regression" : RegressionFileName));

            var prev = Thread.CurrentThread.CurrentCulture;
            // Switches to the invariant culture again, since this can run after SaveInternal has
            // restored the caller's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            using (writer = XmlWriter.Create(xml, new XmlWriterSettings() { Indent = true, CheckCharacters = false }))
            {
                writer.WriteStartDocument();

                // Uses the regression namespace, because _mode is RegressionTest whenever this
                // runs from SaveInternal.
                WriteProjectElement();

                WriteTestInfo();

                DumpFileSystems();

                writer.WriteEndElement();

                writer.WriteEndDocument();
            }

            Thread.CurrentThread.CurrentCulture = prev;

            // Runs only when the report was built with saveDataFiles; the data files are then
            // copied a second time, after the regression XML exists.
            if (_saveDataFiles)
            {
                SaveDataFiles(false);
                if (IsFailed || Canceled)
                    return "";
            }

            return xml;
        }

        /// <summary>
        /// The timestamp is DateTime.ToBinary, a 64-bit integer that holds both the ticks and the
        /// DateTimeKind; DateTime.FromBinary reverses it.
        /// </summary>
        private void WriteTestInfo()
        {
            writer.WriteStartElement("testInfo");

            writer.WriteAttributeString("version", ServiceManager.Get<ApplicationService>().Version.ToString());
            writer.WriteAttributeString("timestamp", DateTime.Now.ToBinary().ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns without writing anything when any link from the set down to the file-system list
        /// is missing. Null file systems and null nodes are skipped.
        /// </summary>
        private void DumpFileSystems()
        {
            if (Set == null || Set.Project == null || Set.Project.DataStore == null || Set.Project.DataStore.FileSystems == null)
                return;

            writer.WriteStartElement("fileSystems");

            foreach (var fs in Set.Project.DataStore.FileSystems.Where(f => f != null))
            {
                writer.WriteStartElement("fileSystem");
                writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(fs.Name));

                // Each node becomes a "file" element produced by WriteModel, so node properties
                // appear as ordinary field elements.
                foreach (var child in fs.GetAllNodes().Where(n => n != null))
                {
                    if (Canceled)
                        return;

                    WriteNode(child);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Collects the ids of models and exported nodes in active groups that pass both
        /// ExclusionManager.IsExcluded (negated) and EntityFavoritesManager.IsExcluded as written.
        /// It then adds message ids from the active chat group and keeps the project bookmarks
        /// whose entity id is in that list.
        /// </summary>
        private void WriteEntityBookmarks()
        {
            var includedGuids = new List<Guid>(
                    Set.Groups
                    .Where(g => g.Active)
                    .SelectMany(g => g.Cast<object>())
                    .Where(o => (o is Model) && !_reportService.ExclusionManager.IsExcluded(o) && _reportService.EntityFavoritesManager.IsExcluded(o))
                    .Select(i => ((Model)i).Id)
                .Concat(
                    Set.Groups
                    .Where(g => g.Active)
                    .SelectMany(g => g.Cast<object>())
                    .Where(o => (o is ExportedNode) && !_reportService.ExclusionManager.IsExcluded(((ExportedNode)o).Node) && _reportService.EntityFavoritesManager.IsExcluded(((ExportedNode)o).Node))
                    .Select(i => ((ExportedNode)i).Node.Id)));
            // Only the first active group whose type is Chat adds message ids.
            var chatGroup = Set.Groups.FirstOrDefault(g => g.Active && g.Type == typeof(Chat));
            if (chatGroup != null)
            {

                // This query is lazy; it is evaluated once by Any and again by AddRange.
                var includedMessages = chatGroup.Cast<Chat>().SelectMany(c => c.Messages.Select(m => m.Id)).Where(m => _reportService.EntityFavoritesManager.IsExcluded(m));
                if (includedMessages.Any())
                    includedGuids.AddRange(includedMessages);
            }

            var bookmarks = Set.Project.EntityBookmarks.Where(e => includedGuids.Contains(e.Entity.Id) && !_reportService.ExclusionManager.IsExcluded(e.Entity.Id));
            // Unlike the other sections, no entityBookmarks element is written at all when nothing
            // qualifies.
            if (!bookmarks.Any()) return;

            writer.WriteStartElement("entityBookmarks");
            // The localized label names the task. Each bookmark the task passes to the callback is
            // written through the shared writer, so the task's iteration order is the element
            // order.
            using (var task = CreateTask(ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), bookmarks))
            {
                task.Run(bookmark =>
                {
                    if (Canceled)
                        return;

                    WriteEntityBookmark(bookmark);
                });
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps a file-system node in a RegressionNode model, so the regression dump reuses
        /// WriteModel's field format. The MD5 is only computed when the node has data.
        /// </summary>
        private void WriteNode(Node node)
        {
            var rnode = new RegressionNode();

            rnode.FileSystem.Value = node.FileSystem.Name;
            rnode.Path.Value = node.AbsolutePath;
            rnode.Size.Value = node.Size;
            {
                if (node.Data != null)
                    rnode.Md5.Value = GetNodeMd5(node);
            }

            rnode.Deleted = node.Deleted;

            WriteModel(rnode, "file");
        }

        /// <summary>
        /// Bookmark properties are wrapped in Field instances and passed through WriteField, so
        /// they share the field format used for decoded models.
        /// </summary>
        private void WriteEntityBookmark(EntityBookmark bookmark)
        {
            writer.WriteStartElement("entityBookmark");

            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(bookmark.Name));
            writer.WriteAttributeString("id", bookmark.Id.ToString());
            writer.WriteAttributeString("type", bookmark.GetType().Name);

            WriteField("BookmarkId", new Field<int>(bookmark.BookmarkId));
            WriteField("Index", new Field<int>(bookmark.Index));
            WriteField("EntityTypeName", new Field<string>(bookmark.EntityTypeName));
            WriteField("EntityGuid", new Field<Guid>(bookmark.Entity.Id));
            WriteField("Description", new Field<string>(bookmark.Description));
            WriteField("CreationDate", new Field<TimeStamp>(bookmark.CreationDate));
            WriteField("LastModifiedDate", new Field<TimeStamp>(bookmark.LastModifiedDate));
            WriteField("TextValue", new Field<string>(bookmark.Format));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Lowercase two-digit hex for each UTF-8 byte of the string; for example, "é" encodes as
        /// bytes C3 A9 and becomes "c3a9".
        /// </summary>
        private string Hexlify(string s)
        {
            return string.Join("", Encoding.UTF8.GetBytes(s).Select(b => b.ToString("x2")).ToArray());
        }

        private string GetNodeMd5(Node node)
        {
            // Rewinds the data stream first, so the hash covers the whole content whatever was
            // read before. ComputeHash reads to the end and leaves the stream there.
            node.Data.Seek(0, SeekOrigin.Begin);
            var md5 = new MD5CryptoServiceProvider();

            var bytes = md5.ComputeHash(node.Data);
            // Sixteen hash bytes become a 32-character lowercase hex string.
            return string.Join("", bytes.Select(b => b.ToString("x2")).ToArray());
        }

        private void WriteManualEvidence()
        {
            // Items from all active manual-evidence groups are pooled and regrouped by evidence
            // type, giving one manualEvidence element per type.
            var groups = Set.ActiveManualEvidenceGroups.SelectMany(g => g).GroupBy(n => n.ManualEvidence.EvidenceType);

            foreach (var group in groups)
            {
                writer.WriteStartElement("manualEvidence");
                writer.WriteAttributeString("evidenceType", XmlHelper.StripInvalidCharacters(group.Key.ToString()));

                // Camera evidence gets the camera title; every other evidence type gets the phone
                // title.
                var header = group.Key == ManualEvidenceType.Camera ? ResourceService.GetString("CameraEvidenceTitle_D") : ResourceService.GetString("PhoneEvidenceTitle_D");
                using (var task = CreateTask(header, group))
                {
                    task.Run(item =>
                    {
                        if (Canceled)
                            return;

                        WriteEvidenceFile(item);
                    });
                }

                writer.WriteEndElement();
            }
        }

        private void WriteTaggedFiles()
        {
            writer.WriteStartElement("taggedFiles");
            var fileList = new List<ExportedNode>();
            // Only non-carved groups are included. Distinct drops an exported node that appears in
            // more than one group.
            fileList.AddRange(Set.ActiveTaggedNodeGroups.Where(i => i.IsCarved == false).SelectMany(f => f).Distinct());

            ExportedNode exportedNode = fileList.FirstOrDefault();
            // The progress label is the localized first tag of the first file, or an empty string
            // when the list is empty.
            var localizedTag = exportedNode != null ? MediaTags.GetLocalizedName(exportedNode.Node.Tags.First()) : "";
            using (var task = CreateTask(localizedTag, fileList))
            {
                task.Run(file =>
                {
                    if (Canceled)
                        return;

                    WriteFile(file);
                });
            }

            writer.WriteEndElement();
        }

        private void WriteCarvedFiles()
        {
            writer.WriteStartElement("carvedFiles");
            var fileList = new List<ExportedNode>();
            // Carved counterpart of WriteTaggedFiles: the same file element format, taking only
            // the groups flagged as carved.
            fileList.AddRange(Set.ActiveTaggedNodeGroups.Where(i => i.IsCarved).SelectMany(f => f).Distinct());

            using (var task = CreateTask(ResourceService.GetString("ReportsDocumentReportDocumentReportCarvedFiles"), fileList))
            {
                task.Run(file =>
                {
                    if (Canceled)
                        return;

                    WriteFile(file);
                });
            }

            writer.WriteEndElement();
        }

        private void WriteInfectedFiles()
        {
            writer.WriteStartElement("infectedFiles");
            var fileList = new List<InfectedExportedNode>();
            // Infected files are written through WriteInfectedFile, which adds the malware
            // attributes.
            fileList.AddRange(Set.InfectedNodes);

            using (var task = CreateTask(ResourceService.GetString("MalwareScannerInfectedFiles"), fileList))
            {
                task.Run(file =>
                {
                    if (Canceled)
                        return;

                    WriteInfectedFile(file);
                });
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Registers the node id in ExportedNodesHash before writing, so node fields written later
        /// emit only an id reference for it.
        /// </summary>
        private void WriteFile(ExportedNode file)
        {
            writer.WriteStartElement("file");

            if (!Set.ExportedNodesHash.Contains(file.Node.Id))
            {
                Set.ExportedNodesHash.Add(file.Node.Id);
            }

            WriteFileElementAttributes(file);

            WriteFileElementContent(file);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Does not register the node in ExportedNodesHash, unlike WriteFile. The malware
        /// attributes have to go in before WriteFileElementContent, because XmlWriter cannot add
        /// attributes once child content has started.
        /// </summary>
        private void WriteInfectedFile(InfectedExportedNode file)
        {
            writer.WriteStartElement("file");

            WriteFileElementAttributes(file);

            writer.WriteAttributeString("malwareInformation", XmlHelper.StripInvalidCharacters(file.InfectedNode.MalwareInformation.Information));

            writer.WriteAttributeString("malwareType", MalwareTypeToStringConverter.MalwareTypeToString(file.InfectedNode.MalwareInformation.Type));

            WriteFileElementContent(file);

            writer.WriteEndElement();
        }

        /// <summary>
        /// The evidence attributes and the creationDate and length children go on an outer
        /// evidenceFile element; the node itself is written as a nested file element through
        /// WriteFile, which also registers its id.
        /// </summary>
        private void WriteEvidenceFile(ManualEvidenceExportedNode file)
        {
            writer.WriteStartElement("evidenceFile");

            writer.WriteAttributeString("fileType", file.ManualEvidence.FileType);

            if (file.ManualEvidence.ModelType != null)
                writer.WriteAttributeString("modelType", file.ManualEvidence.ModelType.Name);

            if (file.ManualEvidence.OriginalMD5 != null)
                writer.WriteAttributeString("md5", file.ManualEvidence.OriginalMD5);

            writer.WriteAttributeString("note", XmlHelper.StripInvalidCharacters(file.ManualEvidence.Note));

            WriteValue("creationDate", file.ManualEvidence.CreationDate);
            WriteValue("length", file.ManualEvidence.Length);

            WriteFile(file);

            writer.WriteEndElement();
        }

        private void WriteFileElementAttributes(ExportedNode file)
        {
            // the filesystem can be null if this is a GarbageFileSystem (that shows all deleted stuff)
            if (file.Node.FileSystem != null && !(file is ManualEvidenceExportedNode))
                writer.WriteAttributeString("fs", XmlHelper.StripInvalidCharacters(file.Node.FileSystem.Name));

            // An unnamed node with no parent, such as a root, gets no path attribute.
            if (!string.IsNullOrWhiteSpace(file.Node.Name) || file.Node.Parent != null)
                writer.WriteAttributeString("path", XmlHelper.StripInvalidCharacters(file.Node.AbsolutePath));

            writer.WriteAttributeString("size", file.Node.Size.ToString());
            writer.WriteAttributeString("id", file.Node.Id.ToString());
            // The deleted attribute is left out for intact nodes. Otherwise it reads "true" for
            // Deleted and "false" for any other non-intact state.
            if (file.Node.Deleted != DeletedState.Intact)
                writer.WriteAttributeString("deleted", (file.Node.Deleted == DeletedState.Deleted).ToString().ToLower());
            writer.WriteAttributeString("embedded", file.Node.Type.HasFlag(NodeType.Child).ToString().ToLower());
        }

        /// <summary>
        /// Child order inside a file element: accessInfo, the File and MetaData metadata sections,
        /// sourcemodels, then jumptargets.
        /// </summary>
        private void WriteFileElementContent(ExportedNode file)
        {
            WriteAccessInfo(file.Node);

            WriteFileMetadata(file);

            WriteSourceModelsValues("sourcemodels", file.Node.SourceModels);

            WriteJumpTargets("jumptargets", file.Node.JumpTargets);
        }

        /// <summary>
        /// The first section holds the local copy's relative path, both hashes and the tags joined
        /// with ", ". The second holds each metadata field with its name, group and value.
        /// </summary>
        private void WriteFileMetadata(ExportedNode file)
        {
            // write file's info
            StartMetadataSection(SECTION_FILE);

            WriteMetadataItem("Local Path", null, file.RelativePath);
            WriteMetadataItem("SHA256", null, file.SHA256Hash);
            WriteMetadataItem("MD5", null, file.MD5Hash);
            WriteMetadataItem("Tags", null, string.Join(", ", file.Tags.ToArray()));

            EndMetadataSection();
            // write file's meta data
            StartMetadataSection(SECTION_FILE_METADATA);

            foreach (var metaDataField in file.MetaData)
            {
                WriteMetadataItem(metaDataField.Name, metaDataField.Group, metaDataField.Value);
            }

            EndMetadataSection();
        }

        /// <summary>
        /// Writes one timestamp child for each of the three times; null times are left out, so
        /// accessInfo can be empty.
        /// </summary>
        private void WriteAccessInfo(Node file)
        {
            writer.WriteStartElement("accessInfo");

            WriteTimeStamp("CreationTime", file.CreationTime);
            WriteTimeStamp("ModifyTime", file.ModifyTime);
            WriteTimeStamp("AccessTime", file.AccessTime);

            writer.WriteEndElement();
        }

        /// <summary>
        /// The value is written as plain text through TimestampToXmlString, not as CDATA.
        /// </summary>
        private void WriteTimeStamp(string name, TimeStamp value)
        {
            if (value == null) return;

            writer.WriteStartElement("timestamp");
            {
                writer.WriteAttributeString("name", name);
                WriteValue(value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one image element per data-store image, using the in-memory length as its size.
        /// Cancelling stops the loop at once.
        /// </summary>
        private void WriteImages()
        {
            writer.WriteStartElement("images");

            foreach (var image in Set.Project.DataStore.Images)
            {
                if (Canceled)
                    return;

                writer.WriteStartElement("image");

                writer.WriteAttributeString("key", XmlHelper.StripInvalidCharacters(image.Name));
                writer.WriteAttributeString("path", XmlHelper.StripInvalidCharacters(image.File));
                writer.WriteAttributeString("size", XmlHelper.StripInvalidCharacters(image.Memory.Length.ToString()));

                writer.WriteAttributeString("type", SECTION_FILE);
                writer.WriteAttributeString("verify", image.VerificationState.ToString());

                if (image.ImageHashes.Count > 0)
                {
                    StartMetadataSection("Hashes");
                    foreach (var imageHash in image.ImageHashes)
                    {
                        // A calculated hash is preferred; the hash value from the source is used
                        // only when none was calculated.
                        WriteMetadataItem(imageHash.HashFunc.ToString(), null, imageHash.CalculatedHashValue ?? imageHash.SourceHashValue);
                    }
                    EndMetadataSection();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens the root element and leaves it open; both callers close it with a WriteEndElement
        /// before WriteEndDocument. A mode outside the enum throws before anything is written.
        /// </summary>
        private void WriteProjectElement()
        {
            string schemaAddress;

            switch (_mode)
            {
                case XmlReportMode.Report:
                    schemaAddress = SCHEMA_ADDRESS_REPORT;
                    break;
                case XmlReportMode.RegressionTest:
                    schemaAddress = SCHEMA_ADDRESS_REGTEST;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            writer.WriteStartElement("project", schemaAddress);

            writer.WriteAttributeString("id", Set.Project.Guid.ToString(GUID_FORMAT));
            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(Set.Project.Name));
            writer.WriteAttributeString("reportVersion", XmlReport.REPORT_VERSION);
            // bool.ToString gives "True" or "False" here.
            writer.WriteAttributeString("containsGarbage", Set.Project.ContainsGarbage.ToString());
        }

        private void WriteDecodedData()
        {
            writer.WriteStartElement("decodedData");

            // Timeline groups are skipped. Every other model group becomes a modelType element
            // named after its CLR type.
            foreach (var group in Set.ModelGroups.Where(m => m.Type != typeof(TimeLineModel)))
            {
                var modelType = group.Type;
                writer.WriteStartElement("modelType");
                writer.WriteAttributeString("type", modelType.Name);

                var title = ViewModelService.GetPluralName(modelType);
                _index = 0;
                using (var task = CreateTask(title, group.Cast<Model>()))
                {
                    task.Run(model =>
                    {
                        if (Canceled)
                            return;

                        // For the third model of a Contact group, for example, _index is 2 and the
                        // path becomes _path\Contact\3. _index is not advanced for callbacks that
                        // return early on cancel.
                        _currentPath = Path.Combine(_path, GetTypeName(modelType), (_index + 1).ToString());
                        WriteModel(model);
                        _index++;
                    });
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes identity and state attributes first, then every field, then an extracted path for
        /// attachment-like models, then jump targets, all inside one element. elName lets the
        /// regression dump call the element "file".
        /// </summary>
        private void WriteModel(Model model, string elName = "model")
        {
            writer.WriteStartElement(elName);
            writer.WriteAttributeString("type", model.GetType().Name);
            writer.WriteAttributeString("id", model.Id.ToString(GUID_FORMAT));
            writer.WriteAttributeString("deleted_state", model.Deleted.ToString());
            writer.WriteAttributeString("decoding_confidence", model.DecodingConfidence.ToString());

            var fields = model.GetFields();
            foreach (var field in fields)
            {
                WriteField(field.Key, field.Value);
            }
            {

                // For these four model types the saved copy's path is looked up by model id. An
                // element such as attachment_extracted_path is added only when that path has a
                // file name.
                if (model is Attachment || model is Voicemail || model is ContactPhoto || model is SharedFile)
                {
                    var path = SaveLinksHelper.Helper.GetPath(model.Id);
                    var filename = path != null ? Path.GetFileName(path.Item2) : "";
                    var extractedPath = path != null ? path.Item2 : "";
                    if (!string.IsNullOrEmpty(filename))
                    {
                        var elementName = string.Format("{0}_extracted_path", model.GetType().Name.ToLower());
                        WriteField(elementName, new Field<string>(extractedPath));
                    }
                }

                WriteJumpTargets("jumptargets", model.JumpTargets);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The first matching interface wins, so the test order matters for a type that implements
        /// several. Anything unmatched, including null, is logged and written as nothing.
        /// </summary>
        private void WriteField(string name, IField instance)
        {
            if (instance is ISingleField)
            {
                WriteSingleField(name, (ISingleField)instance);
            }
            else if (instance is IMultiField)
            {
                WriteMultiField(name, (IMultiField)instance);
            }
            else if (instance is ISingleModelField)
            {
                WriteModelField(name, (ISingleModelField)instance);
            }
            else if (instance is IMultiModelField)
            {
                WriteMultiModelField(name, (IMultiModelField)instance);
            }
            else if (instance is DataField)
            {
                WriteDataField(name, (DataField)instance);
            }
            else if (instance is NodeField)
            {
                WriteNodeField(name, (NodeField)instance);
            }
            else
            {
                ServiceLog.Error("Unable to write field {0}:{1}", name, instance == null ? "" : instance.ToString());
            }
        }

        /// <summary>
        /// A null node writes nothing. A node already in ExportedNodesHash becomes an id element.
        /// Any other node is saved under TargetPath\files, and its full file element is nested
        /// inside nodeField.
        /// </summary>
        private void WriteNodeField(string name, NodeField instance)
        {
            if (instance.Value == null)
                return;

            writer.WriteStartElement("nodeField");
            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(name));

            if (Set.ExportedNodesHash.Contains(instance.Value.Id))
            {
                writer.WriteStartElement("id");
                if (instance.Value.Name != null)
                    writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(instance.Value.Name));
                writer.WriteValue(instance.Value.Id.ToString());
                writer.WriteEndElement();
            }
            else
            {
                ExportedNode exported;
                // An unnamed node borrows a shared file's caption if there is one, or else the
                // owner type name plus "file"; a Voicemail owner, for example, gives
                // "Voicemailfile".
                if (String.IsNullOrWhiteSpace(instance.Value.Name))
                {
                    string fileName = String.Empty;
                    if (instance.Owner is SharedFile)
                    {
                        SharedFile sharedFile = (SharedFile)instance.Owner;
                        if (!string.IsNullOrWhiteSpace(sharedFile.Caption.Value))
                        {
                            fileName = sharedFile.Caption.Value;
                        }
                    }
                    if (String.IsNullOrEmpty(fileName))
                    {
                        fileName = instance.Owner.GetType().Name + "file";
                    }

                    exported = new ExportedNode(instance.Value, fileName);
                }
                else
                    exported = new ExportedNode(instance.Value);

                Save(exported, Path.Combine(TargetPath, "files"));
                // Running out of disk space aborts the whole report by rethrowing. Other saving
                // errors still let the file element be written.
                if (exported.SavingError != null && exported.SavingError.IsNotEnoughSpace() == true)
                {
                    throw exported.SavingError;
                }
                WriteFile(exported);
                Set.ExportedNodesHash.Add(exported.Node.Id);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Only the source length is recorded, never the bytes. A field without its own type is
        /// labelled MemoryRange.
        /// </summary>
        private void WriteDataField(string name, DataField instance)
        {
            writer.WriteStartElement("dataField");
            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(name));
            writer.WriteAttributeString("type", GetTypeName(instance.Type ?? typeof(MemoryRange)));

            if (instance.HasContent)
            {
                writer.WriteStartElement("source");
                writer.WriteAttributeString("length", instance.Source.Length.ToString());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString("empty", "");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Saves _currentPath and extends it with the first item's type name while the children are
        /// written, then restores it. If the field has content but its first item is null, the
        /// element is closed and no items are written.
        /// </summary>
        private void WriteMultiModelField(string name, IMultiModelField instance)
        {
            StartField("multiModelField", name, instance);

            var prev = _currentPath;

            var instantMessageItemsInMultiModelField = instance.Type == typeof(InstantMessage);

            if (instance.HasContent)
            {
                var first = instance.Items.FirstOrDefault();
                if (first == null)
                {
                    EndField();
                    return;
                }

                _currentPath = Path.Combine(_currentPath, GetTypeName(first.GetType()));
            }

            foreach (var child in instance.Items.Where(m => m != null))
            {
                // Only instant-message items are filtered through the exclusion manager; items of
                // other types are all written.
                if (instantMessageItemsInMultiModelField)
                {
                    if (!_reportService.ExclusionManager.IsExcluded(child))
                        WriteModel(child);
                }
                else
                    WriteModel(child);
            }

            EndField();

            _currentPath = prev;
        }

        /// <summary>
        /// An unset model is written as an empty child so the field element is never left without
        /// content.
        /// </summary>
        private void WriteModelField(string name, ISingleModelField instance)
        {
            StartField("modelField", name, instance);
            if (instance.Value != null)
            {
                WriteModel(instance.Value);
            }
            else
            {
                writer.WriteElementString("empty", "");
            }
            EndField();
        }

        private void WriteSingleField(string name, ISingleField instance)
        {
            StartField("field", name, instance);
            WriteFieldValue(instance.Value);
            EndField();
        }

        /// <summary>
        /// Each item gets its own value or empty child, in item order.
        /// </summary>
        private void WriteMultiField(string name, IMultiField instance)
        {
            StartField("multiField", name, instance);

            foreach (var item in instance.Items)
            {
                WriteFieldValue(item.Value);
            }

            EndField();
        }

        /// <summary>
        /// A null list writes nothing. A null entry inside the list becomes an empty element.
        /// </summary>
        private void WriteSourceModelsValues(string name, List<SourceEvent> events)
        {
            if (events == null)
                return;

            writer.WriteStartElement(name);
            {
                foreach (var item in events)
                {
                    WriteSourceEventValue(item);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The owner id goes in as CDATA content, with the direction enum name as an attribute.
        /// </summary>
        private void WriteSourceEventValue(SourceEvent sourceEvent)
        {
            if (sourceEvent == null)
            {
                writer.WriteElementString("empty", "");
                return;
            }

            writer.WriteStartElement("ownerid");
            {
                writer.WriteAttributeString("direction", sourceEvent.Direction.ToString());
                WriteValue(sourceEvent.Owner.Id);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null list writes nothing, and null targets are skipped. The name attribute is always
        /// an empty string, and ismodel is a lowercase boolean.
        /// </summary>
        private void WriteJumpTargets(string name, IList<IIdentifiable> jumpTargets)
        {
            if (jumpTargets == null)
                return;

            writer.WriteStartElement(name);
            {
                writer.WriteAttributeString("name", string.Empty);

                foreach (var target in jumpTargets)
                {
                    if (target != null)
                    {
                        writer.WriteStartElement("targetid");
                        {
                            writer.WriteAttributeString("ismodel", (target is Model).ToString().ToLower());
                            WriteValue(target.Id);
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The value's runtime type goes in the type attribute; a null value becomes an empty
        /// element.
        /// </summary>
        private void WriteFieldValue(object value)
        {
            if (value == null)
            {
                writer.WriteElementString("empty", "");
                return;
            }

            writer.WriteStartElement("value");
            {
                writer.WriteAttributeString("type", GetTypeName(value.GetType()));
                WriteValue(value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unwraps Nullable so int? reads "Int32". Other generic types keep their CLR name with
        /// arity, such as "List`1".
        /// </summary>
        private static string GetTypeName(Type t)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                var typeArgs = t.GetGenericArguments();
                if (typeArgs.Length != 1)
                    return "Nullable";

                return typeArgs[0].Name;
            }

            return t.Name;
        }

        /// <summary>
        /// Opens the element and must be paired with EndField. The field name is written as given,
        /// without StripInvalidCharacters.
        /// </summary>
        private void StartField(string element, string fieldName, IField instance)
        {
            writer.WriteStartElement(element);
            {
                writer.WriteAttributeString("name", fieldName);
                writer.WriteAttributeString("type", GetTypeName(instance.Type));
            }
        }

        private void EndField()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Text that DateTime.TryParse accepts under the current culture is rewritten in
        /// DatetimeFormat; anything else, such as "N/A", is returned unchanged.
        /// </summary>
        private string FixMetadataDatetimeValue(string value)
        {
            DateTime result;

            if (DateTime.TryParse(value, out result))
            {
                return result.ToString(DatetimeFormat);
            }

            return value;
        }

        private void WriteAdditionalFields()
        {
            StartMetadataSection(SECTION_ADDITIONAL_FIELDS);

            // The creation time is the local clock at the moment the report is written.
            WriteMetadataItem(ExtractionDataNames.CREATION_TIME, null, DateTime.Now.ToString(DatetimeFormat));
            WriteMetadataItem(ExtractionDataNames.UFED_PA_Version, null, ServiceManager.Get<ApplicationService>().Version.ToString());
            // The license type is the academic marker for an academic version and an empty string
            // otherwise.
            WriteMetadataItem(ExtractionDataNames.LICENSE_TYPE, null, IsAcademicVersion ? ExtractionDataNames.VERSION_TYPE_ACADEMIC : "");

            WriteMetadataItem("IsAcademicVersion", null, IsAcademicVersion.ToString());

            EndMetadataSection();
        }

        /// <summary>
        /// Fields with null or empty values are skipped. Attributes go through the local
        /// WriteAttributeString, and the value is written as escaped text rather than CDATA.
        /// </summary>
        private void WriteCaseInformation()
        {
            // write only values that are entered, no default strings here
            writer.WriteStartElement("caseInformation");

            foreach (var item in AdditionalFields)
            {
                if (Canceled)
                    return;

                if (!string.IsNullOrEmpty(item.Value))
                {
                    writer.WriteStartElement("field");
                    WriteAttributeString("name", item.Name);
                    WriteAttributeString("isSystem", item.IsSystem.ToString());
                    WriteAttributeString("isRequired", item.Required.ToString());
                    WriteAttributeString("fieldType", item.FieldType.ToString());
                    WriteAttributeString("multipleLines", item.MultipleLines.ToString());
                    writer.WriteValue(item.Value);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        private void WriteExtractionData()
        {
            StartMetadataSection(SECTION_EXTRACTION_DATA);

            var projectExtraction = Set.Project.ExtractionData;
            foreach (var item in projectExtraction)
            {
                if (Canceled)
                    return;

                WriteMetadataItem(item.Name, null, FixMetadataDatetimeValue(item.Value));
            }

            // The zone id is preferred. Without one, the base offset is written by hand: -3:30
            // gives TotalMinutes -210, so "-", then "03:30". A positive +5:45 gives "05:45" with
            // no plus sign.
            TimeZoneInfo timeZone = Set.Project.DataStore.TimeZoneInfo;
            if (timeZone != null)
            {
                if (!String.IsNullOrEmpty(timeZone.Id))
                {
                    WriteMetadataItem("Time zone settings (ID)", null, timeZone.Id);
                }
                else
                {
                    var offset = string.Format("{0}{1}", timeZone.BaseUtcOffset.TotalMinutes < 0 ? "-" : string.Empty,
                                      string.Format("{0:00}:{1:00}", Math.Abs(timeZone.BaseUtcOffset.Hours), Math.Abs(timeZone.BaseUtcOffset.Minutes)));

                    WriteMetadataItem("Time zone settings (UTC)", null, offset);
                }
            }

            EndMetadataSection();
        }

        /// <summary>
        /// Only the first active group holding MetaDataField items is used. Without one, no Device
        /// Info section is written at all.
        /// </summary>
        private void WriteDeviceInfo()
        {
            // meta data fields are declared with multiple sections, so we are bypassing the ISetGroup functionality
            var metaDataGroup = Set.ActiveGroups.FirstOrDefault(g => g.Type == typeof(MetaDataField));

            if (metaDataGroup == null)
                return;

            StartMetadataSection(SECTION_DEVICE_INFO);

            foreach (MetaDataField mdf in metaDataGroup.Items)
            {
                if (Canceled)
                    return;

                WriteMetadataItem(mdf);
            }

            EndMetadataSection();
        }

        /// <summary>
        /// Opens a metadata element and must be paired with EndMetadataSection.
        /// </summary>
        private void StartMetadataSection(string name)
        {
            writer.WriteStartElement("metadata");
            writer.WriteAttributeString("section", XmlHelper.StripInvalidCharacters(name));
        }

        /// <summary>
        /// An empty group string is still written as an attribute here; only null is left out. The
        /// MetaDataField overload also skips empty groups.
        /// </summary>
        private void WriteMetadataItem(string name, string group, string value)
        {
            writer.WriteStartElement("item");
            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(name));

            if (group != null)
                writer.WriteAttributeString("group", XmlHelper.StripInvalidCharacters(group));

            WriteValue(value);

            writer.WriteEndElement();
        }

        private void WriteAttributeString(string name, string value)
        {
            writer.WriteAttributeString(name, XmlHelper.StripInvalidCharacters(value));
        }

        /// <summary>
        /// A null value still produces the element, just with no content.
        /// </summary>
        private void WriteValue(string elementName, object value)
        {
            writer.WriteStartElement(elementName);
            WriteValue(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Null writes nothing. A TimeStamp is written as plain text. Any other value is converted
        /// with its TypeConverter to an invariant string, cleaned of invalid characters and wrapped
        /// in CDATA.
        /// </summary>
        private void WriteValue(object value)
        {
            if (value == null)
                return;

            if (value is TimeStamp)
            {
                writer.WriteValue(TimestampToXmlString((TimeStamp)value));
                return;
            }

            var converter = TypeDescriptor.GetConverter(value);
            var data = converter.ConvertToInvariantString(value);
            writer.WriteCData(XmlHelper.StripInvalidCharacters(data));
        }

        /// <summary>
        /// FullDate values keep their UTC offset, for example a two-hour offset ends the text in
        /// "+02:00". Values in any other format end at the seconds with no offset.
        /// </summary>
        public static string TimestampToXmlString(TimeStamp ts)
        {
            var result = string.Empty;
            if (ts.Format == TimeStamp.ValueFormat.FullDate)
                result = ts.Value.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'sszzz");
            else
            {
                DateTimeOffset dateTimeWithoutOffset = ts.Value;
                result = dateTimeWithoutOffset.ToString("yyyy-MM-dd'T'HH':'mm':'ss");
            }

            return result;
        }

        /// <summary>
        /// Used for device info; unlike the string overload it also marks deleted fields with
        /// deleted="true".
        /// </summary>
        private void WriteMetadataItem(MetaDataField mdf)
        {
            writer.WriteStartElement("item");
            writer.WriteAttributeString("name", XmlHelper.StripInvalidCharacters(mdf.Name));
            if (!string.IsNullOrEmpty(mdf.Group))
                writer.WriteAttributeString("group", XmlHelper.StripInvalidCharacters(mdf.Group));

            if (mdf.Deleted == DeletedState.Deleted)
            {
                writer.WriteAttributeString("deleted", "true");
            }

            WriteValue(mdf.Value);

            writer.WriteEndElement();
        }

        private void EndMetadataSection()
        {
            writer.WriteEndElement();
        }
    }
}
