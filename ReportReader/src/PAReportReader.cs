/*
 * Loads a report into the DataStore from either a zip-packed ".ufdr" archive, whose "report.xml"
 * entry holds the XML, or a plain ".xml" file that sits beside its extracted files. Run opens a
 * forward-only XmlReader and checks the declaration and the root "project" element. ReadReport
 * then walks the document once and hands each known top-level section to a parser, which reads up
 * to that section's own closing tag. Parsers record cross references by GUID in shared
 * dictionaries, because a reference can point to something that appears later in the stream. After
 * the read, two passes resolve those references, and FinishReport attaches the collected file
 * systems. Model fields are filled by reflection, and payload files are bound as MemoryRange
 * chunks taken from a zip entry or from disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using BitDefenderWrapper;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Common;
using Common.Resources;
using Data;
using Data.Core;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.ModelAttributes;
using Data.Models;
using Data.Models.Calendar;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using static Data.Models.PoweringEvent;
using Data.Models.TelephonyModels;
using Data.Reporting;
using Data.Store;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Services.CaseInformation;
using Logic.Services.Project;
using Logic.Services.Reports;
using Logic.Services.TimeZone;
using Plugins;
using Plugins.Data;
using Services;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Trace;
using Services.Translation;
using Utils;
using Utils.Collections;
using Utils.LongPaths;
using Utils.Streams;
using Utils.Types;
using ApplicationService = Services.Application.ApplicationService;

namespace ReportReader
{
	[DataPluginAttribute("Physical Analyzer Report Reader")]
	public class PAReportReader : PluginBase
	{
		/// <summary>
		/// Exact pattern expected for the extraction start and end time values, with the day first
		/// and a 24-hour clock. Values that match are reformatted with the current culture's "G"
		/// pattern, and values that don't match are stored as they are.
		/// </summary>
		private const string DatetimeFormat = "dd/MM/yyyy HH:mm:ss";
		/// <summary>
		/// Folder of the opened report file. When the report is a plain XML file, every relative
		/// payload path is combined with this folder.
		/// </summary>
		private string _reportDir;
		/// <summary>
		/// Set from the file extension in Initialize. Every payload loader checks it to choose
		/// between looking up a zip entry and opening a file on disk.
		/// </summary>
		private bool _isUfdr;
		/// <summary>
		/// Opened in GetReportXmlReader for ".ufdr" reports and kept open, because entries are read
		/// from it through GetEntryStream throughout the parse.
		/// </summary>
		private ZipFile _ufdrArchive;
		private string _versionStr;
		/// <summary>
		/// Parsed from the root "reportVersion" attribute and left null if that attribute is
		/// missing or can't be parsed. A null version compares as not greater than _ver3.
		/// </summary>
		private Version _version;
		/// <summary>
		/// Threshold version: items in the "Additional Fields" metadata section, other than the
		/// version item, become case-information fields only when the report version is not above
		/// this one.
		/// </summary>
		private readonly Version _ver3 = new Version(3, 0, 0, 0);
		/// <summary>
		/// Maps each id string as written in the report to the Id of the object created for it. The
		/// first registration of an id wins. Translations and bookmark "EntityGuid" lookups resolve
		/// ids through this map, so they only find objects parsed earlier in the document.
		/// </summary>
		private readonly Dictionary<string, Guid> _idDictionary = new Dictionary<string, Guid>();
		/// <summary>
		/// Maps the text of a "type" attribute to a resolved Type. "MemoryRange" is seeded with
		/// null, so fields of that type resolve to no type and are skipped without an error being
		/// logged.
		/// </summary>
		private readonly Dictionary<string, Type> _typesCache = new Dictionary<string, Type>();
		/// <summary>
		/// Pairs of namespace and optional assembly name that GetTypeFromAttribute tries in order.
		/// The first pair that resolves a type wins.
		/// </summary>
		private readonly List<Tuple<string, string>> _typesNamespaces = new List<Tuple<string, string>>();
		/// <summary>
		/// Holds every file node that was parsed with an id, keyed by that id. Node fields,
		/// source-model links, jump targets and bookmarks are all resolved against it. Adding the
		/// same id twice throws.
		/// </summary>
		private readonly Dictionary<Guid, Node> _nodesDictionary = new Dictionary<Guid, Node>();
		/// <summary>
		/// Bookmarked entities are marked as excluded through this manager when the bookmark is
		/// loaded.
		/// </summary>
		private readonly ExclusionManager _bookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
		/// <summary>
		/// Models from groups whose first model is a HexBookmark. These are kept out of
		/// DataStore.Models, and bookmarks that point to them are dropped.
		/// </summary>
		private readonly List<Model> _skippedModels = new List<Model>();
		/// <summary>
		/// Models added to the store, plus the messages of each Chat. Bookmark entities are
		/// searched for here first.
		/// </summary>
		private readonly List<Model> _parsedModels = new List<Model>();
		/// <summary>
		/// Maps each model's report id to its instance. Only models with a non-empty id are
		/// registered, and the first one with a given id wins. HexBookmark models are never added.
		/// </summary>
		private readonly Dictionary<Guid, Model> _modelDictionary = new Dictionary<Guid, Model>();
		/// <summary>
		/// Maps a file node's id to the source-model ids and directions recorded for it. These are
		/// resolved only after the whole read, because the models may appear in later sections.
		/// </summary>
		private readonly Dictionary<Guid, List<Pair<Guid, EventDirection>>> _nodesWithModelSources = new Dictionary<Guid, List<Pair<Guid, EventDirection>>>();
		/// <summary>
		/// Maps a model's id to its jump targets. In each pair, the bool is true when the target is
		/// a model and false when it is a file node.
		/// </summary>
		private readonly Dictionary<Guid, List<Pair<Guid, bool>>> _modelsWithJumpTargets = new Dictionary<Guid, List<Pair<Guid, bool>>>();
		/// <summary>
		/// Holds the jump targets of file nodes, keyed by node id, using the same pair layout as
		/// the model map.
		/// </summary>
		private readonly Dictionary<Guid, List<Pair<Guid, bool>>> _nodesWithJumpTargets = new Dictionary<Guid, List<Pair<Guid, bool>>>();
		/// <summary>
		/// Carved file systems collected during the parse. Initialize always seeds one named
		/// "Images", and FinishReport merges each one into the store's carved file system of the
		/// same name.
		/// </summary>
		private readonly List<FileSystem> _carvedFileSystems = new List<FileSystem>();
		/// <summary>
		/// Regular file systems created on demand by GetFileSystemByName and appended to
		/// DataStore.FileSystems in FinishReport.
		/// </summary>
		private readonly List<FileSystem> _fileSystems = new List<FileSystem>();
		private object _lockFs = new object();
		/// <summary>
		/// Case-insensitive map from zip entry name to entry index, so a path that differs only in
		/// letter case still finds its entry.
		/// </summary>
		private Dictionary<string, long> _zipEntries = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Runs the whole load. Initialize must come first, because the reader choice depends on
		/// _isUfdr. The two resolution passes must follow ReadReport, since references can point
		/// forward in the document. Only ReportVersionException and PluginCanceledException are
		/// handled here, and in both cases FinishReport is not reached.
		/// </summary>
		public override void Run()
		{
			Initialize();
			XmlReader reader = GetReportXmlReader();
			// A project file that is neither ".ufdr" nor ".xml" yields no reader, and the plugin
			// ends without touching the store.
			if (reader == null)
				return;

			DataStore.Images.Clear();
			DataStore.MemoryRanges.Clear();
			// The parse starts only when the declaration and the root "project" element are both
			// present. Otherwise the failure is logged and nothing else runs.
			if (InitReportReading(reader))
			{
				try
				{
					ReadReport(reader);
					AddSourceModelToAttachmentNodes();
					AddJumpTargetsToCreatedEntities();
					FinishReport(reader);
				}
				catch (ReportVersionException)
				{
					// HandleVersion raises this when the report comes from a newer application
					// version. The caller can detect it through the "version_exception" out
					// parameter.
					var outParams = new Parameters();
					outParams.Add("version_exception", true);
					OutParameters = outParams;
					Cancel();
				}
				catch (PluginCanceledException)
				{
					Cancel();
				}
			}
		}

		/// <summary>
		/// Resets per-report collections and seeds the type lookup tables. The seeding uses
		/// Dictionary.Add, so calling it a second time on the same instance throws on the duplicate
		/// keys.
		/// </summary>
		private void Initialize()
		{
			// The extension is compared exactly, so only the lowercase ".ufdr" form selects
			// archive handling.
			_isUfdr = LongPath.GetExtension(DataStore.ProjectState.FilePath) == ".ufdr";
			_reportDir = LongPath.GetDirectoryName(DataStore.ProjectState.FilePath);
			_typesCache.Add("MailPriority", typeof (System.Net.Mail.MailPriority));
			_typesCache.Add("PowerElementType", typeof(PowerElementType));
			_typesCache.Add("PowerEventType", typeof(PowerEventType));
			// A null entry makes GetTypeFromAttribute report "MemoryRange" as unresolved, so such
			// fields are skipped.
			_typesCache.Add("MemoryRange", null);
			// A null assembly part means only the namespace-qualified name is passed to
			// Type.GetType. That name resolves only against the calling assembly and the core
			// library.
			_typesNamespaces.Add(new Tuple<string, string>("System", null));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models.Calendar", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Files", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Utils.Types", "Utils"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models.TelephonyModels", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models.ContactModels", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models.ApplicationModels", "Data"));
			_typesNamespaces.Add(new Tuple<string, string>("Data.Models.LocationModels", "Data"));
			_carvedFileSystems.Clear();
			_fileSystems.Clear();
			// Seeding "Images" guarantees this carved file system exists even when no carved file
			// names it.
			_carvedFileSystems.Add(new FileSystem("Images"));
			_idDictionary.Clear();
			_parsedModels.Clear();
			_skippedModels.Clear();
		}

		/// <summary>
		/// Builds the XML reader for the project file. For ".ufdr" files it first logs signature
		/// and metadata information, then opens the archive, indexes its entries and returns a
		/// reader over the "report.xml" entry. For ".xml" files it reads the file directly, and for
		/// anything else it returns null.
		/// </summary>
		private XmlReader GetReportXmlReader()
		{
			var monikerFile = DataStore.ProjectState.FilePath;
			// With CheckCharacters turned off, characters that are not valid in XML don't stop the
			// read.
			var readerSettings = new XmlReaderSettings {CheckCharacters = false};
			if (_isUfdr) // ufdr
			{
				#region Validate signature and generation type

				var reportConfig = ConfigurationService.GetSection<ReportConfiguration>();
				// The setting defaults to false when the configuration has no value for it, in
				// which case signature checking is skipped entirely.
				var verifyOnLoading = (bool)(reportConfig.GetDefaultReportValue("PackedXmlReport", "VerifyOnLoading") ?? false);
				if (verifyOnLoading)
				{
					// Verify the report's signature - if the files or signature have been changed this will fail
				    var isVerified = SigningService.VerifySignedFile(monikerFile);
					if (isVerified)
					{
						TraceService.Trace(TraceLevel.Info, "The report's signature is verified");
					}
					else
					{
						TraceService.Trace(TraceLevel.Error, "Failed verifying the report");
					}

					// Extraction verification state
					var extractionProject = ProjectService.ActiveProject == null ? null : ProjectService.Projects.FirstOrDefault(p => !p.Loaded);
					if (extractionProject != null)
						extractionProject.VerificationState = isVerified ? VerificationState.Ok : VerificationState.Tampered;
				}


				// Reads the report's metadata from the file. A null result only produces a
				// warning, and loading goes on.
				var reportMetaData = ReportMetaData.ReadFromReportFile(monikerFile, 256);
				if (reportMetaData != null)
				{
					TraceService.Trace(TraceLevel.Info, "The report created on {0}", reportMetaData.ReportCreateDateTime);
					if (reportMetaData.CreatedByProduct == ReportMetaData.Product.Unknown)
						TraceService.Trace(TraceLevel.Info, "The report created by {0}", ReportMetaData.GetProductDescriptionString(reportMetaData.CreatedByProduct));
					TraceService.Trace(TraceLevel.Info, "The report created from {0}", reportMetaData.IsGeneratedFromReport ? "report" : "extraction");
				}
				else
				{
					TraceService.Trace(TraceLevel.Warning, "Failed reading report metadata");
				}

				#endregion

				var _ = new ZipInputStream(LongFile.OpenRead(monikerFile));
				// The archive is read lazily, so it stays open while entries are pulled for
				// payloads during the parse.
				_ufdrArchive = new ZipFile(LongFile.OpenRead(monikerFile));
				// The entry index must exist before GetEntryStream is called, including the lookup
				// for "report.xml" just below.
				MapZipFiles();
				var stream = GetEntryStream("report.xml");

				return XmlReader.Create(stream, readerSettings);
			}
			 
			if (LongPath.GetExtension(monikerFile) == ".xml") // xml
			{
				return XmlReader.Create(LongFile.OpenRead(monikerFile), readerSettings);
			}

			return null;
		}

		/// <summary>
		/// Looks an entry name up in the index built by MapZipFiles and opens that entry by its
		/// index. An unknown name logs a warning and returns null, and every caller checks for
		/// that.
		/// </summary>
		private Stream GetEntryStream(string name)
		{
			long index = 0;
		    if (!_zipEntries.TryGetValue(name, out index))
			{
				TraceService.Trace(TraceLevel.Warning, "Failed to find zip entry: {0}", name);
				return null;
			}
			return _ufdrArchive.GetInputStream(index);
		}

		/// <summary>
		/// Checks the start of the document. It skips whitespace to an XML declaration, then skips
		/// whitespace to the root element, which must be named "project". A comment, processing
		/// instruction or DOCTYPE in either spot fails the check. On success the reader is left on
		/// the root element for ReadReport to continue from.
		/// </summary>
		private bool InitReportReading(XmlReader reader)
		{
			bool hasNext;
            do
            {
                hasNext = reader.Read();
                if (!hasNext)
                {
                    ServiceLog.Error("Failed to read XML while checking declaration");
                    return false;
                }
            } while (reader.NodeType == XmlNodeType.Whitespace);

			if (reader.NodeType != XmlNodeType.XmlDeclaration)
			{
				ServiceLog.Error("Invalid XML format: Declaration missing");
				return false;
			}

            do
            {
                hasNext = reader.Read();
                if (!hasNext)
                {
                    ServiceLog.Error("Failed reading XML while checking project name");
                    return false;
                }
            } while (reader.NodeType == XmlNodeType.Whitespace);

			if (reader.NodeType == XmlNodeType.Element && reader.Name == "project")
			{
				// name
				string name = reader.GetAttribute("name");
				if (name == null)
				{
					TraceService.Trace(TraceLevel.Warning, "Report name is missing");
					ServiceLog.Warning("Attribute name is missing in root element");
				}
				else
				{
					DataStore.ProjectState.Name = name;
				}

				// version
				string version = reader.GetAttribute("reportVersion");
				if (version == null)
				{
					TraceService.Trace(TraceLevel.Error, "Report version is missing");
					ServiceLog.Error("Attribute version is missing in root element");
				}
				else
				{
					_versionStr = version;
                    // A version that can't be parsed leaves _version null, so the legacy
                    // "Additional Fields" handling stays active.
                    Version.TryParse(_versionStr, out _version);
				}

				// containsGarbage
				string containsGarbage = reader.GetAttribute("containsGarbage");
				if (containsGarbage == null)
				{
					DataStore.ProjectState.ContainsGarbage = false;
				}
				else
				{
					// bool.Parse accepts only "true" or "false" in any letter case. Any other
					// value throws out of Run.
					DataStore.ProjectState.ContainsGarbage = bool.Parse(containsGarbage);
				}
			}
			else
			{
				ServiceLog.Error("Invalid XML format: project tag is missing");
				return false;
			}
			return true;
		}

        /// <summary>
        /// Logic of iterating reader XML node objects by depth and cycle creation report parse steps for each data type
        /// </summary>
        /// <param name="reader">XML document reader</param>
        private void ReadReport(XmlReader reader)
        {
            while (reader.Read() && !IsCanceled)
            {
                switch (reader.NodeType)
                {
                    // on depth start
                    case XmlNodeType.Element:
                        // Section parsers expect child nodes, so an empty section element is
                        // passed over before dispatch.
                        if (reader.IsEmptyElement)
                            continue;
                        switch (reader.Name)
                        {
                            case "metadata":
                                ParseMetaData(reader);
                                break;
                            case "caseInformation":
                                ParseCaseInformation(reader);
                                break;
                            case "decodedData":
                                ParseDecodedData(reader);
                                break;
                            case "taggedFiles":
                                ParseFiles(reader, false, reader.Name);
                                break;
                            case "infectedFiles":
                                ParseFiles(reader, isCarved: false, elementToStopOn: reader.Name, isInfectedFiles: true);
                                break;
                            case "images":
                                // Image entries are not loaded. The whole element, including all
                                // of its children, is read past.
                                SkipElement(reader);
                                break;
                            case "carvedFiles":
                                ParseFiles(reader, true, reader.Name);
                                break;
                            case "entityBookmarks":
                                ParseBookmarks(reader);
                                break;
                            case "translations":
                                ParseTranslations(reader);
                                break;
                            case "manualEvidence":
                                ParseManualEvidence(reader);
                                break;
                        }
                        break;

                    case XmlNodeType.Whitespace:
                        break;
                }
            }
        }

		/// <summary>
		/// Merges each carved file system's children into the store's carved file system with the
		/// same name. Regular file systems are appended as whole objects. The reader is closed
		/// last, so this must be the final step of the load.
		/// </summary>
		private void FinishReport(XmlReader reader) 
		{
			foreach (FileSystem f in _carvedFileSystems)
			{
				DataStore.CarvedFileSystems[f.Name].Children.AddRange(f);
			}
			DataStore.FileSystems.AddRange(_fileSystems);
			reader.Close();
		}

		/// <summary>
		/// For each registered file node that has recorded source-model ids, this builds a fresh
		/// SourceModels list. Ids with no matching model are dropped, so a node whose ids all fail
		/// to resolve gets an empty list. Nodes without any recorded ids are left untouched.
		/// </summary>
		private void AddSourceModelToAttachmentNodes()
		{
			foreach (var keyValPair in _nodesDictionary)
			{
				var node = keyValPair.Value;
				var nodeId = keyValPair.Key;

			    if (node == null) continue;
			    List<Pair<Guid, EventDirection>> pairs;
			    if (!_nodesWithModelSources.TryGetValue(nodeId, out pairs)) continue;
			    var list = new List<SourceEvent>();
			    foreach (var pair in pairs)
			    {
			        Model model;
			        if (!_modelDictionary.TryGetValue(pair.A, out model) || model == null) continue;
			        var sourceEvent = new SourceEvent(model, pair.B);
			        list.Add(sourceEvent);
			    }

			    node.SourceModels = list;
			}
		}

		/// <summary>
		/// Resolves the jump targets that were stored while models and files were parsed. An owner
		/// whose own id was never registered is skipped.
		/// </summary>
		private void AddJumpTargetsToCreatedEntities()
		{
			foreach (var keyValPair in _modelsWithJumpTargets)
			{
				Model model;
				if (_modelDictionary.TryGetValue(keyValPair.Key, out model))
				{
					FillByJumpTargets(keyValPair.Value, model);
				}
			}
			foreach (var keyValPair in _nodesWithJumpTargets)
			{
				Node node;
				if (_nodesDictionary.TryGetValue(keyValPair.Key, out node))
				{
					FillByJumpTargets(keyValPair.Value, node);
				}
			}
		}
        
		/// <summary>
		/// The bool in each pair picks which dictionary to search: true means the model dictionary,
		/// false means the node dictionary. Targets that can't be found are dropped silently.
		/// </summary>
		private void FillByJumpTargets(IEnumerable<Pair<Guid, bool>> pairsList, IJumpable owner)
		{
			foreach (var targetPair in pairsList)
			{
				Model targetModel;
				Node targetNode;
				if (targetPair.B) //is model
				{
					if (_modelDictionary.TryGetValue(targetPair.A, out targetModel))
					{
						owner.JumpTargets.Add(targetModel);
					}
				}
				else if (_nodesDictionary.TryGetValue(targetPair.A, out targetNode))
				{
					owner.JumpTargets.Add(targetNode);
				}
			}
		}
        
        /// <summary>
        /// Parse manual evidence section of project report
        /// </summary>
        /// <param name="reader">XML reader object</param>
        private void ParseManualEvidence(XmlReader reader)
        {
            // Enum.Parse throws if the "evidenceType" attribute is missing or isn't a name of
            // ManualEvidenceType.
            var evidenceType = (ManualEvidenceType)Enum.Parse(typeof(ManualEvidenceType), reader.GetAttribute("evidenceType"));
            Node file = null;
            TimeStamp timeStamp = null;
            TimeSpan length = new TimeSpan();
            string note = null;
            string info = null;
            string modelType = null;
            string md5 = null;

	        while (reader.Read() && !IsCanceled)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
						if (reader.Name == "evidenceFile")
						{
							info = reader.GetAttribute("fileType");
							modelType = reader.GetAttribute("modelType");
							note = reader.GetAttribute("note");
							md5 = reader.GetAttribute("md5");
						}
						else if (reader.Name == "file")
						{
							// The evidence file doesn't have to belong to a file system, so a
							// missing path or "fs" attribute is accepted here.
							file = ParseFile(reader, false, false);
							file.Deleted = DeletedState.Intact;
						}
						else if (reader.Name == "creationDate")
						{
							var timeStampStr = reader.ReadString();
							// Text that can't be parsed gives a minimum-value timestamp rather
							// than an error.
							timeStamp = ParseTimeFormat(timeStampStr);
						}
						else if(reader.Name == "length")
						{
							var lengthStr = reader.ReadString();
							// If parsing fails, TryParse leaves the length at zero.
							TimeSpan.TryParse(lengthStr, out length);
						}
                        break;
                    case XmlNodeType.EndElement:
                        // Only the closing tag of the section ends the loop. Of all the other
                        // closing tags, only "evidenceFile" triggers creation of an entry.
                        if (reader.Name == "manualEvidence") return;
                        if (reader.Name != "evidenceFile") break;
                        
                        var manualEvidence = new Data.Store.ManualEvidence(evidenceType, file, modelType, note, info, length, timeStamp, md5);
                        DataStore.ManualEvidence[evidenceType].Add(manualEvidence);
                        DataStore.ManualEvidenceFileSystems[evidenceType.ToString()].Children.Add(file);
                        break;

                    case XmlNodeType.SignificantWhitespace:
                        break;

                    case XmlNodeType.Whitespace:
                        // skip whitespace
                        break;

                    default:
                        TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
                        ServiceLog.Error("Unexpected report format! Node={0}", reader);
                        
						break;
                }
            }
        }

		/// <summary>
		/// Parse case information fields (user, examiner, etc.) provided and attached to this project
		/// </summary>
		/// <param name="reader">XML reader object</param>
		private void ParseCaseInformation(XmlReader reader)
		{
			try
			{
				DataStore.ProjectState.CaseInformationFields.Clear();
				
				// ReadString leaves the reader on the field's own end tag, and the next Read steps
				// past it. So the only closing tag this switch sees is the section's own, and that
				// is why any EndElement returns.
				while (reader.Read() && !IsCanceled)
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (reader.Name == "field")
							{
								var fieldName = reader.GetAttribute("name");
								var systemStr = reader.GetAttribute("isSystem");
								var requiredStr = reader.GetAttribute("isRequired");
								var fieldTypeStr = reader.GetAttribute("fieldType");
								var multiLines = reader.GetAttribute("multipleLines");
								var fieldValueStr = reader.ReadString();
								// The three flag attributes are required. A missing or non-boolean
								// value throws out of the section.
								var isSystem = bool.Parse(systemStr);
								var multipleLines = bool.Parse(multiLines);
								var required = bool.Parse(requiredStr);
								AdditionalFieldType fieldType;
								// A type name that can't be parsed leaves fieldType at the enum's
								// default value.
								Enum.TryParse(fieldTypeStr, out fieldType);

								var defaultField = new AdditionalFieldConfiglet()
								{
									LocalizedKey = AdditionalFieldConfiglet.GetLocalizedKeyByType(fieldType),
									DefaultValue = fieldValueStr,
									FieldType = fieldType,
									IsList = false,
									MultipleLines = multipleLines,
									IsSystem = isSystem,
									Name = fieldName,
									Options = string.Empty,
									Required = required
								};
								DataStore.ProjectState.CaseInformationFields.Add(defaultField);
							}
							else
							{
								TraceService.Trace(TraceLevel.Error, "Unexpected element in additional fields section.");
								ServiceLog.Error("Unexpected element in additional fields section! {0}", reader);
							}
							break;

						case XmlNodeType.EndElement:
							return;

						case XmlNodeType.SignificantWhitespace:
							break;

						case XmlNodeType.Whitespace:
							// skip whitespace
							break;

						default:
							TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
							ServiceLog.Error("Unexpected report format! Node={0}", reader);
							break;
					}
				}
			}
			finally
			{
				CaseInformationService.InvokeProjectCaseInformationChanged(new ProjectStateEventArgs(DataStore.ProjectState));
			}
		}

		/// <summary>
		/// Parser for Translations section of report
		/// </summary>
		/// <param name="reader">source reader</param>
		private void ParseTranslations(XmlReader reader)
		{
			while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name == "translationData")
						{
							string idStr = reader.GetAttribute("id");
							string propertyName = reader.GetAttribute("propertyName");
							string isTranslatedStr = reader.GetAttribute("isTranslated");
							string sourceLanguageStr = reader.GetAttribute("sourceLanguage");
							string targetLanguageStr = reader.GetAttribute("targetLanguage");
							string translatedText = reader.GetAttribute("translatedText");
							string ownerIDStr = reader.GetAttribute("ownerId");
	
							Guid id, ownerId;
							// The remap only works for objects that were parsed before this
							// section in document order.
							if (!_idDictionary.TryGetValue(idStr, out id))
								id = Guid.Parse(idStr);
							if (!_idDictionary.TryGetValue(ownerIDStr, out ownerId))
								ownerId = Guid.Parse(ownerIDStr);

							var translationData = new TranslationData()
							{
								IsTranslated = bool.Parse(isTranslatedStr),
								SourceLanguage = CultureInfo.GetCultureInfo(sourceLanguageStr),
								TargetLanguage = CultureInfo.GetCultureInfo(targetLanguageStr),
								TranslatedText = translatedText,
								OwnerID = ownerId	
							};

							TranslationService.ImportTranslationData(id, propertyName, translationData);
						}
						else
						{
							TraceService.Trace(TraceLevel.Error, "Unexpected element in translations section.");
							ServiceLog.Error("Unexpected element in translations section! {0}", reader);
						}
						break;

					case XmlNodeType.EndElement:
						return;
					
					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
		/// Parser of device info elements in meta data section of project report
		/// </summary>
		/// <param name="reader">XML reader object</param>
		private void ParseMetaData(XmlReader reader)
		{
			string sectionName = reader.GetAttribute("section");
			if (sectionName == null)
			{
				TraceService.Trace(TraceLevel.Warning, "Unexpected report format!");
				ServiceLog.Warning("Attribute section is missing for metadata. {0}", reader);
				return;
			}
			while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name == "item")
						{
                            var nameAttribute = reader.GetAttribute("name");
							var groupAttribute = reader.GetAttribute("group");
							var deletedAttribute = reader.GetAttribute("deleted");
                            var value = reader.ReadString();
                            // ReadString stops at the first markup. If the node it stopped on
                            // carries non-blank text of its own, that text replaces what
                            // ReadString returned.
                            if (!string.IsNullOrWhiteSpace(reader.Value))
                            {
                                value = reader.Value;
                            }

                            // An item with no name or no text is logged and skipped, and the rest
                            // of the section is still read.
                            if (nameAttribute == null || value == null)
							{
								TraceService.Trace(TraceLevel.Error, "Extraction metadata was in incorrect format. Some won't be shown.");
								ServiceLog.Error("Unexpected report format! SectionName={0}, nameAttribute={1}, value={2}", sectionName, nameAttribute ?? "null", value ?? "null");
								break;
							}

							HandleMetaDataItem(sectionName, nameAttribute, value, groupAttribute, deletedAttribute);
						}
						else
						{
							TraceService.Trace(TraceLevel.Error, "Unexpected element in Extraction metadata section.");
							ServiceLog.Error("Unexpected element in Extraction metadata section! {0}", reader);
						}
						break;

					case XmlNodeType.EndElement:
						return;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
		/// Routes one metadata item by its section name. "Additional Fields" become
		/// case-information fields, "Extraction Data" goes into the extraction data (with time zone
		/// and start/end time handling), and "Device Info" becomes a MetaDataField. Unknown section
		/// names are only logged.
		/// </summary>
		private void HandleMetaDataItem(string sectionName, string name, string value, string group, string deleted)
		{
			switch (sectionName)
			{
				// additional fields section
				case "Additional Fields":
					if (name == "UFED_PA_Version")
					{
						// May throw ReportVersionException, which travels up through ReadReport
						// and cancels the whole load in Run.
						HandleVersion(value);
                        break;
					}

					// Ignore legacy properties
					if (name == "DeviceInfoCreationTime" || name == "GlobalVersionType" || _version > _ver3)
					{
						break;
					}

					{
						bool isSystem = false;
						// Items with an empty value are dropped, not stored as empty fields.
						if (string.IsNullOrEmpty(value))
						{
							return;
						}

						AdditionalFieldType fieldType;
                        // A name that exactly matches a value of AdditionalFieldType becomes a
                        // system field of that type. For example, "Notes" gives type Notes with
                        // MultipleLines set. Any other name keeps the enum's default type and is
                        // stored as a custom, non-system field.
                        if (Enum.TryParse(name, false, out fieldType))
						{
							isSystem = true;
						}

						var newField = new AdditionalFieldConfiglet()
						{
							LocalizedKey = AdditionalFieldConfiglet.GetLocalizedKeyByType(fieldType),
							DefaultValue = value,
							FieldType = fieldType,
							IsList = false,
							MultipleLines = fieldType == AdditionalFieldType.Notes,
							IsSystem = isSystem,
							Name = name,
							Options = string.Empty,
							Required = false
						};
						DataStore.ProjectState.CaseInformationFields.Add(newField);
					}
					break;

					// extraction data
				case "Extraction Data":
					if (name == "Time zone settings (UTC)")
					{
						try
						{
							TimeSpan time;
							// An offset such as "02:00:00" parses to two hours. The store then
							// gets the first time zone with that base offset, and the display
							// entry shows the offset text.
							bool parsed = TimeSpan.TryParse(value, out time);
							if (parsed)
							{
								DataStore.TimeZoneInfo = TimeZoneService.GetFirstTimeZoneInfoByOffset(time);
								DataStore.ProjectState.ExtractionData.Add(ResourceService.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettings"), time.ToString());
							}
						}
						catch (Exception)
						{
							TraceService.Trace(TraceLevel.Error, "Failed to parse UTC time: {0}", value);
						}
					}
					else if (name == "Time zone settings (ID)")
					{
						var timeZone = TimeZoneService.GetTimeZoneById(value);
						DataStore.TimeZoneInfo = timeZone;
						// The display text combines the zone's base offset with its display name
						// in parentheses.
						DataStore.ProjectState.ExtractionData.Add(ResourceService.GetString("ClientConfigurationGeneralConfigurationPageTimeZoneSettings"), string.Format("{0} ({1})", timeZone.BaseUtcOffset, timeZone.DisplayName));
					}
					else if (name == ExtractionDataNames.START_TIME || name == ExtractionDataNames.END_TIME)
					{
						// formate start time and end time to proper .net format, that will be parsed properly in the UI
						DateTime time;
						if (DateTime.TryParseExact(value, DatetimeFormat, null, DateTimeStyles.None, out time))
						{
							value = time.ToString("G");
						}
						DataStore.ProjectState.ExtractionData.Add(name, value);
					}
					else
					{
						DataStore.ProjectState.ExtractionData.Add(name, value);
					}
					break;

				// device info
				case "Device Info":
					{
						var mdField = new MetaDataField(name)
						{
							Deleted = DeletedState.Intact
						};

						if (group != null) mdField.Group = group;
						// Only the presence of a "deleted" attribute counts: any value, "false"
						// included, marks the field as deleted.
						if (deleted != null) mdField.Deleted = DeletedState.Deleted;
						mdField.Value = value;
						DataStore.DeviceInfo.Add(mdField);
					}
					break;

				default:
					TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
					ServiceLog.Error("Unexpected report format! SectionName={0}, nameAttribute={1}, value={2}", sectionName, name ?? "null", value ?? "null");
					break;
			}
		}

		private static void HandleVersion(string value)
		{
			Version requestedVersion;
			if (Version.TryParse(value, out requestedVersion))
			{
				var current = ServiceManager.Get<ApplicationService>().Version;

				if (current != null && current < requestedVersion)
				{
					TraceService.Trace(TraceLevel.Error, "This report was generated by a newer version of PA than the current version.");
					throw new ReportVersionException();
				}
			}
		}

        /// <summary>
        /// Parse files structure
        /// </summary>
        /// <param name="reader">XML reader object</param>
        /// <param name="isCarved">True if files structure being peformed includes files, false otherwise</param>
        /// <param name="elementToStopOn">xml tag name indicating ending of reading cycle</param>
        /// <param name="isInfectedFiles">Flag indicating if this is scan of infected files in report</param>
        private void ParseFiles(XmlReader reader, bool isCarved, string elementToStopOn, bool isInfectedFiles = false)
        {
            var tagName = elementToStopOn;
            while (reader.Read() && !IsCanceled)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "file")
                            ParseFile(reader, true, isCarved, isInfectedFiles, true);
                        else
                        {
                            TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
                            ServiceLog.Error("Unexpected report format! Node={0}", reader);
                            SkipElement(reader);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == tagName)
                            return;
                        break;

                    case XmlNodeType.SignificantWhitespace:
                        break;

                    case XmlNodeType.Whitespace:
                        // skip whitespace
                        break;

                    default:
                        TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
                        ServiceLog.Error("Unexpected report format! Node={0}", reader);
                        break;
                }
            }
        }

		/// <summary>
		/// Parse file information in report context
		/// </summary>
		/// <param name="reader">XML reader object</param>
	    /// <param name="mustBeFromFileSystem">Flag for indicating if file must be within an file system</param>
	    /// <param name="isCarved">Indicates if this file being parsed is a carved one</param>
		/// <param name="isInfectedFile">Flag for indicating if this file is infected file</param>
		/// <returns>file node with all components or partial if file information is incorrect</returns>
		private Node ParseFile(XmlReader reader, bool mustBeFromFileSystem, bool isCarved, bool isInfectedFile = false, bool aggregateNodes = false)
		{
			if (IsCanceled) return null;

			MalwareInfo malwareInfo = null;
			if (isInfectedFile)
			{
				var malwareTypeStr = reader.GetAttribute("malwareType");
				// An empty "malwareType" means None. A name that isn't a MalwareType value throws.
				var malwareType = string.IsNullOrEmpty(malwareTypeStr) ? MalwareType.None : (MalwareType)Enum.Parse(typeof(MalwareType), malwareTypeStr);
				var malwareInformation = reader.GetAttribute("malwareInformation");
				malwareInfo = new MalwareInfo(malwareType, malwareInformation);
			}

			var fileNode = CreateFile(reader, isCarved);

			Node folderNode = null;
			string pathStr = reader.GetAttribute("path");
			
			if (string.IsNullOrEmpty(pathStr) && mustBeFromFileSystem)
			{
				TraceService.Trace(TraceLevel.Error, "File was in incorrect format. Some won't be shown.");
				ServiceLog.Warning("PATH attribute is missing in File element. Element: {0}", reader);
				return null;
			}
			
			if (!string.IsNullOrEmpty(pathStr)) 
				fileNode.Name = pathStr.Substring(pathStr.LastIndexOf('/') + 1);
			
			string fileSystemStr = reader.GetAttribute("fs");

			if (string.IsNullOrEmpty(fileSystemStr) && mustBeFromFileSystem)
			{
				TraceService.Trace(TraceLevel.Error, "File was in incorrect format. Some won't be shown.");
				ServiceLog.Warning("FILESYSTEM attribute is missing in File element. Element: {0}", reader);
				return null;
			}

			if (!string.IsNullOrEmpty(fileSystemStr) && !IsCanceled)
			{
				var fileSystem = GetFileSystemByName(fileSystemStr, isCarved);
				// CreatePath returns the parent folder and creates any directories that are
				// missing. The file itself is added only when its closing tag is reached.
				folderNode = CreatePath(fileSystem, pathStr);
			}

			// read size attribute (if its the file is partial we don't want meta data)
			string sizeAttribute = reader.GetAttribute("size");
			if (string.IsNullOrEmpty(sizeAttribute))
			{
				TraceService.Trace(TraceLevel.Error, "File was in incorrect format. Some won't be shown.");
				ServiceLog.Warning("SIZE attribute is missing in File element. Element: {0}", reader);
				return null;
			}

			// read id attribute
			string id = reader.GetAttribute("id");
			var guid = String.IsNullOrEmpty(id) ? Guid.Empty : new Guid(id);

			long size = 0;
			if (!String.IsNullOrEmpty(sizeAttribute))
				long.TryParse(sizeAttribute, out size);
		    
            DeletedState deleted = DeletedState.Unknown;
			string deletedAttr = reader.GetAttribute("deleted");
			if (!String.IsNullOrEmpty(deletedAttr))
			{
                // Only the exact text "true" marks the file as deleted. Any other non-empty value
                // means intact, and a missing attribute leaves the state Unknown.
                deleted = deletedAttr == "true" ? DeletedState.Deleted : DeletedState.Intact;
			}
		    fileNode.Deleted = deleted;
            while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name == "accessInfo")
						{
							if (reader.IsEmptyElement)
								continue;
							ReadFileAccessInfo(fileNode, reader);
						}
						else if (reader.Name == "metadata")
						{
							if (reader.IsEmptyElement)
								continue;

							// complex file structure like *.zip
							if (reader.GetAttribute("section") == "File")
							{
								// The "File" section holds hashes, the payload's local path and
								// tags. The size is passed on so that content loading can be
								// skipped for zero-sized files.
								ReadFileMetaData(fileNode, reader, size);
							}
							else if (reader.GetAttribute("section") == "MetaData")
							{
								ReadOtherMetaData(fileNode, reader);
							}
							else
							{
								TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
								ServiceLog.Error("Unexpected report format! Node={0}", reader);
								SkipElement(reader);
							}
							continue;
						}
						else if (reader.Name == "sourcemodels")
						{
						    if (reader.IsEmptyElement)
						        continue;
							// Source models can only be linked to a file that has an id. Without
							// one, the whole element is read past.
							if (guid != Guid.Empty)
								FillNodeSourceModelsDictionary(guid, reader);
							else
								SkipElement(reader);
						}
						else if (reader.Name == "jumptargets")
						{
						    if (reader.IsEmptyElement)
						        continue;
							AddJumpTargets(guid, false, reader);
						}
						else
						{
							TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
							ServiceLog.Error("Unexpected report format! Node={0}", reader);
							SkipElement(reader);
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "file")
						{
							// add the file to its parent
							if (folderNode != null && !IsCanceled)
								folderNode.Children.Add(fileNode);

							if (isInfectedFile)
                                DataStore.InfectedFiles.Add(new InfectedNode(fileNode, malwareInfo));
						    return fileNode;
						}

						break;

					case XmlNodeType.SignificantWhitespace:
						break;
					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
			// Reached only if the document ends or the load is cancelled before the file's closing
			// tag, in which case the node is not attached anywhere.
			return null;
		}

        /// <summary>
        /// Fill nodes dictionary with source models of nodes
        /// </summary>
        private void FillNodeSourceModelsDictionary(Guid fileId, XmlReader reader)
		{
		    if (reader.IsEmptyElement)
		        return;
			if (reader.Name != "sourcemodels")
				return;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string directionStr = reader.GetAttribute("direction");
						EventDirection direction = EventDirection.Undefined;
						if (!string.IsNullOrEmpty(directionStr))
						{
							direction = (EventDirection)Enum.Parse(typeof(EventDirection), directionStr);
						}
						Guid sourceModelId = (Guid)(StringToRealObject(reader.ReadString(), typeof(Guid)) ?? Guid.Empty);
						if (sourceModelId != Guid.Empty)
						{
							if (_nodesWithModelSources.ContainsKey(fileId))
							{
								_nodesWithModelSources[fileId].Add(new Pair<Guid, EventDirection>(sourceModelId, direction));
							}
							else
							{
								_nodesWithModelSources.Add(fileId, new List<Pair<Guid, EventDirection>> { new Pair<Guid, EventDirection>(sourceModelId, direction) });
							}
						}
						//skip OwnerId tags
					    break;

                    case XmlNodeType.EndElement:
                        // Any closing tag other than "ownerid" ends the list. Normally this is the
                        // "sourcemodels" closing tag.
                        if (reader.Name != "ownerid")
                            return;
                        break;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
		/// Create a file node from XML reader current position 
		/// can be embedded file or not depending on file attributes
		/// </summary>
        /// <param name="reader">XML reader object</param>
		/// <returns>node instance representing file information</returns>
		private Node CreateFile(XmlReader reader, bool isCarved)
		{
            var nodeType = NodeType.File;

			string embeddedAttribute = reader.GetAttribute("embedded");
			if (!string.IsNullOrEmpty(embeddedAttribute) && embeddedAttribute == "true")
			{
				nodeType |= NodeType.Embedded;
			}
            
            Node fileNode;
			string id = reader.GetAttribute("id");
			if (string.IsNullOrEmpty(id))
			{
				fileNode = new Node(nodeType);
			}
			else
			{
				var guid = new Guid(id);
				fileNode = new Node(nodeType, guid);
				_nodesDictionary.Add(guid, fileNode);
				if (!_idDictionary.ContainsKey(id))
				{
					_idDictionary.Add(id, fileNode.Id);
				}
			}
			fileNode.IsCarved = isCarved;
			return fileNode;
		}

		/// <summary>
		/// Read file system access information from file node
		/// </summary>
		/// <param name="file">Report node for update</param>
		/// <param name="reader">XML reader object</param>
		private void ReadFileAccessInfo(Node file, XmlReader reader)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.GetAttribute("name");

						if (string.IsNullOrEmpty(name))
						{
							TraceService.Trace(TraceLevel.Error, "File access info was in incorrect format. Some won't be shown.");
							ServiceLog.Warning("NAME attribute is missing in File Access Info item. Item: {0}", reader);
							continue;
						}

						PropertyInfo property = file.GetType().GetProperty(name);
						if (property == null)
						{
							TraceService.Trace(TraceLevel.Error, "File access info was in incorrect format. Some won't be shown.");
							ServiceLog.Warning("{0} property doesn't exists for type {1}", name, file.GetType());
							continue;
						}

						string value = reader.ReadString();
						if (string.IsNullOrWhiteSpace(value))
						{
							continue;
						}
						TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
						if (converter == null)
						{
							TraceService.Trace(TraceLevel.Error, "Couldn't convert {0} to type {1}. Some file data won't be shown.", value, property.PropertyType);
							ServiceLog.Error("Couldn't convert {0} to type {1} because converter wasn't found!", value, property.PropertyType);
							continue;
						}
						object val = converter.ConvertFromInvariantString(value);
						property.SetValue(file, val, null);
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "accessInfo")
							return;
						break;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
		/// Read logic other meta data of node
		/// </summary>
		/// <param name="file">Report node for update</param>
		/// <param name="reader">XML reader object</param>
		private void ReadOtherMetaData(Node file, XmlReader reader)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.GetAttribute("name");

						if (String.IsNullOrEmpty(name))
						{
							TraceService.Trace(TraceLevel.Error, "File metadata was in incorrect format. Some won't be shown.");
							ServiceLog.Warning("NAME attribute is missing in File metadata. Reader: {0}", reader);
							continue;
						}

						string group = reader.GetAttribute("group");

						file.MetaData.Add(name, reader.ReadString(), group);
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "metadata")
						{
							return;
						}
						break;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
        /// Read logic file meta data of node
        /// </summary>
        /// <param name="file">Report node for update</param>
        /// <param name="reader">XML reader object</param>
	    /// <param name="size">File size attribute value</param>
		private void ReadFileMetaData(Node file, XmlReader reader, long size)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string name = reader.GetAttribute("name");
						if (String.IsNullOrEmpty(name))
						{
							TraceService.Trace(TraceLevel.Error, "File metadata was in incorrect format. Some won't be shown.");
							ServiceLog.Warning("NAME attribute is missing in File metadata. Reader: {0}", reader);
							continue;
						}
						
						FillFileMetaData(file, name, reader.ReadString(), size == 0);
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "metadata")
						{
							return;
						}
						break;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		// read all entries in the archive and map the digest to the index in the compressed archive
	    private void MapZipFiles()
	    {
			// The map is case-insensitive, so two entries whose names differ only in letter case
			// make Add throw.
			foreach (ZipEntry z in _ufdrArchive)
		        _zipEntries.Add(z.Name, z.ZipFileIndex);
	    }

        /// <summary>
        /// Fills the file metadata.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isZeroFizedFile">if set to <c>true</c> [is zero fized file].</param>
        private void FillFileMetaData(Node file, string name, string value, bool isZeroFizedFile)
        {
            switch (name)
            {
                // file md5 or sha1
                case "SHA256":
                case "MD5":
                    // do nothing
                    break;

                // image is in PA image section
                case "Local Path":

                    if (isZeroFizedFile) // this are zero fizeld files we dont want content
                        break;

                    string fullPath = value;

                    MemoryRange mr = null;
                    if (this._isUfdr)
                    {
                        // Backslashes become '/', leading and trailing dots are trimmed, and a
                        // typographic right quote becomes an apostrophe. For example,
                        // "files\a.jpg" becomes the entry name "files/a.jpg".
                        var zipEntryName = fullPath.Replace("\\", "/").Trim(new[] { '.' }).Replace("’", "'");
                        var stream = GetEntryStream(zipEntryName);
                        if (stream != null)
                        {
                            // The chunk covers the whole entry stream, starting at offset 0.
                            var chunk = new Chunk(stream, 0, stream.Length);
                            mr = new MemoryRange(chunk);
                        }
                    }
                    else
                    {
                        var filePath = LongPath.Combine(this._reportDir, fullPath);
                        if (LongFile.Exists(filePath))
                        {
                            mr = GetMemoryRange(filePath);
                        }
                    }

                    if (mr != null)
                    {
                        file.Data = mr;
                        break;
                    }

                    // Reached when no payload was found, either in the archive or on disk.
                    TraceService.Trace(TraceLevel.Error, " File {0} wasn't found in report files.", fullPath);
                    ServiceLog.Error("File {0} not found in report files!", fullPath);
                    break;

                // tags
                case "Tags":

                    string tags = value;
                    // For example, "Evidence, Photo" adds the two tags "Evidence" and "Photo".
                    string[] tagsArray = tags.Split(',').Select(s => s.Trim()).ToArray();
                    foreach (string tag in tagsArray)
                    {
                        file.Tags.Add(tag);
                    }
                    break;

                default:
                    TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
                    ServiceLog.Error("Unexpected name for file metadata. name = {0}, value = {1}", name, value);
                    break;
            }
        }

		/// <summary>
		/// Get a memory range for a file
		/// </summary>
		/// <param name="path">physical path for the file</param>
		/// <returns>file on disk memory range</returns>
		private MemoryRange GetMemoryRange(string path)
        {
            Stream fileStream = LongFile.OpenRead(path);
            DataStore.ProjectState.ExternalFileStreams.Add(fileStream);
            var chunk = new Chunk(fileStream, 0, fileStream.Length);
			return new MemoryRange(chunk);
		}

		/// <summary>
		/// Finds a file system by exact name in the carved list or the regular list, as isCarved
		/// selects. If none exists, a new one is created and added to that list.
		/// </summary>
		private FileSystem GetFileSystemByName(string fsName, bool isCarved)
		{
			List<FileSystem> l = isCarved ? _carvedFileSystems : _fileSystems;
			FileSystem fileSys = l.FirstOrDefault(f => f.Name == fsName);
			if (fileSys == null)
			{
				fileSys = new FileSystem(fsName);
				l.Add(fileSys);
			}
			return fileSys;
		}

		/// <summary>
		/// Create KPCMonikerNode path from paths provided in XML 
		/// path contains component in path separated by '/'		
		/// </summary>
		/// <param name="root">virtual directory node under current parsing XML</param>
		/// <param name="path">path string available in report</param>
		/// <returns>directory node for current path component created under provided virtual directory node</returns>
		private Node CreatePath(Node root, String path)
		{
			string[] components = path.Split(new[] { '/', ':' }, StringSplitOptions.RemoveEmptyEntries);
			Node lastVisited = root;
		    foreach (string s in components.Take(components.Length - 1))
		    {
		        if (lastVisited == null)
		            return null;

		        var tmp = lastVisited.GetFirstNode(s, NodeType.Directory);
		        if (tmp == null && !IsCanceled)
		        {
		            tmp = new Node(s, NodeType.Directory);
		            lastVisited.Children.Add(tmp);
		        }
		        lastVisited = tmp;
		    }
		    return lastVisited;
		}

		/// <summary>
		/// Parser for Decoded Data Element in Report
		/// </summary>
		/// <param name="reader">XML reader object</param>
		private void ParseDecodedData(XmlReader reader)
		{
			List<Model> models = null;
			
			while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					// on depth start
					case XmlNodeType.Element:
						if (reader.Name == "modelType") 
						{
							models = new List<Model>();
						}
						else if (reader.Name == "model")
						{
							// CreateModel consumes up to the model's own closing tag. Using
							// continue instead of break moves straight to the next Read.
							var model = CreateModel(reader);
						    if (model == null)
						    {
						        // A null result means the model's type could not be resolved, so
						        // everything up to the closing "model" tag is read past.
						        SkipElement(reader);
						        continue;
						    }
						    models.Add(model);
						    continue;
						}
						break;

					// on depth end
					case XmlNodeType.EndElement:
						if (reader.Name == "modelType")
						{
						    if (models == null || models.Count <= 0) continue;
						    if (models[0] is HexBookmark)
						    {
						        _skippedModels.AddRange(models);
						    }
						    else
						    {
						        DataStore.Models.AddRange(models);
						        _parsedModels.AddRange(models);
						    }
						    // The list is emptied so it doesn't carry models into the next group.
						    models.Clear();
						}
						else if (reader.Name == "decodedData")
						{
							return;
						}
						break;

					// ignore whitespace characters
					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
		}

		/// <summary>
		/// Create model out of current position in reader
		/// reader position should be on is a model start element
		/// </summary>
		/// <param name="reader">XmlReader source</param>
		/// <returns>Model instance created based on details read from reader, this method also reads all attributes of model</returns>
		private Model CreateModel(XmlReader reader)
		{
			// read model type
			var modelType = GetTypeFromAttribute(reader);
			if (modelType == null)
			{
				return null;
			}

			// create an instance
			var result = (Model)Activator.CreateInstance(modelType);
			
			// read attributes
			FillModelFromAttributes(result, reader);

			Guid modelGuid = Guid.Empty;
			var guidString = reader.GetAttribute("id");
			if (!string.IsNullOrEmpty(guidString))
				modelGuid = new Guid(guidString);

			// read model sub-elements
			while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						Type fieldValueType;
						string fieldName;
						// Jump targets and node fields are accepted without a value type. Any
						// other child needs both a name and a resolvable type, or it is read past.
						if (!GetFieldNameAndTypeFromAttribute(reader, out fieldValueType, out fieldName))
						{
							SkipElement(reader);
						}
						else if (!reader.IsEmptyElement)
						{
							switch (reader.Name)
							{
								// field has single value
								case "field":
									FillSimpleField(result, modelType, reader, fieldValueType, fieldName);
									break;

								// field has multiple values
								case "multiField":
									FillMultiField(result, modelType, reader, fieldValueType, fieldName);
									break;

								// field is a single sub-model
								case "modelField":
									FillSingleModelField(result, modelType, reader, fieldName);
									break;

								// field is a mulitple sub-models
								case "multiModelField":
									FillMultiModelField(result, modelType, reader, fieldName);
									break;

								case "dataField":
									SkipElement(reader);
									break;

								case "nodeField":
                                    FillNodeField(result, modelType, reader, fieldName);
									break;
								
								case "jumptargets":
									AddJumpTargets(modelGuid, true, reader);
								    break;

								// unsupported type
								default:
									TraceService.Trace(TraceLevel.Error, "Report format error - unsupported field class. Some models or fields won't be loaded.");
									ServiceLog.Error("Field class {0} isn't supported", reader.Name);
									// An unknown field element aborts this model, and the caller
									// skips what remains of it.
									return null;
							}
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "model")
						{
						    if (result.GetType() == typeof (Chat))
						    {
						        var messages = ((Chat)result).Messages;
						        if (messages != null && messages.Any())
						        {
						            // Chat messages are added to _parsedModels, so bookmarks can
						            // find them even though they are not top-level models.
						            _parsedModels.AddRange(messages);
						        }
						    }
						    else if (result is HexBookmark)
						    {
						        // HexBookmark models are returned before being registered, so no
						        // jump target or source model can resolve to them.
						        return result;
						    }

						    if (modelGuid != Guid.Empty && !_modelDictionary.ContainsKey(modelGuid))
								_modelDictionary.Add(modelGuid, result);
							return result;
						}
						break;

					case XmlNodeType.SignificantWhitespace:
						break;

					case XmlNodeType.Whitespace:
						// skip whitespace
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the "targetid" children of a "jumptargets" element and files each target under the
		/// owning id, in the model map or the node map as isModel selects. Each child's text is a
		/// GUID, and its "ismodel" attribute must be exactly "true" for the target to be treated as
		/// a model.
		/// </summary>
		private void AddJumpTargets(Guid savedEntityId, bool isModel, XmlReader reader)
		{
			if (reader.IsEmptyElement) return;
			ReadToNextNonWhiteSpace(reader);
			if (reader.Name != "targetid") return;
			while (reader.NodeType != XmlNodeType.EndElement && reader.Name != "jumptargets")
			{
				var isModelStr = reader.GetAttribute("ismodel");
				var isTargetModel = isModelStr == "true";
				// ReadString leaves the reader on the closing "targetid" tag. The read at the end
				// of the loop then moves to the next "targetid" or to the closing "jumptargets"
				// tag, which ends the loop.
				var guidString = reader.ReadString();
                var targetId = (Guid)StringToRealObject(guidString, typeof(Guid));
				var jumpTarget = new Pair<Guid, bool>(targetId, isTargetModel);
				if (isModel)
				{
					//It can be that this model was already added because there is a field in the model class that contain a reference to a simillar instance
					if (_modelsWithJumpTargets.ContainsKey(savedEntityId))
					{
						_modelsWithJumpTargets[savedEntityId].Add(jumpTarget);
					}
					else
					{
						_modelsWithJumpTargets.Add(savedEntityId, new List<Pair<Guid, bool>>{jumpTarget});
					}
				}
				else
				{
					if (_nodesWithJumpTargets.ContainsKey(savedEntityId))
					{
						_nodesWithJumpTargets[savedEntityId].Add(jumpTarget);
					}
					else
					{
						_nodesWithJumpTargets.Add(savedEntityId, new List<Pair<Guid, bool>> { jumpTarget });
					}
				}
				ReadToNextNonWhiteSpace(reader);
			}
		}

		/// <summary>
		/// Fill a model node field
		/// reader position should be at node field element
		/// </summary>
		/// <param name="model">Owner model</param>
		/// <param name="modelType">Owner model type</param>
		/// <param name="reader">XML source reader</param>
		/// <param name="fieldName">field localization key resource name</param>
		private void FillNodeField(Model model, Type modelType, XmlReader reader, string fieldName)
		{
		    if (IsCanceled)
		        return;

		    Node node = null;

			ReadToNextNonWhiteSpace(reader);
			if (reader.Name == "file")
			{
				node = ParseFile(reader, false, false);
			}
			else if (reader.Name == "id")
			{
				var nodeName = reader.GetAttribute("name");
				var id = reader.ReadString();
				if (string.IsNullOrEmpty(nodeName))
				{
					ServiceLog.Warning("Name attribute wasn't found for {0} node", id);
				}

                _nodesDictionary.TryGetValue(new Guid(id), out node);

                if (node == null)
                {
                    TraceService.Trace(TraceLevel.Error, "Node {0} ({1}) wasn't found in files dictionary!", nodeName ?? "Unnamed File", id);
                    ServiceLog.Error("Node {0} ({1}) wasn't found in files dictionary!", nodeName ?? "Unnamed File", id);
                    return;
                }
            }

			if (node == null)
			{
				TraceService.Trace(TraceLevel.Error, "Failed creating NodeField {0} for {1}", fieldName, modelType.Name);
				ServiceLog.Error("Failed creating NodeField {0} for model {1}", fieldName, model);
				return;
			}

			// GetHighestProperty is used so that a property redeclared in a derived model type
			// still resolves to a single declaration.
			var parentField = GetHighestProperty(modelType, fieldName);
			var fieldObj = parentField.GetValue(model, null);

			var propertyInfo = parentField.PropertyType.GetProperty("Value");
			propertyInfo.SetValue(fieldObj, node, null);
		}

		/// <summary>
		/// Fill a model field with multiple instances of type model
		/// reader position should be at multimodel filed element
		/// </summary>
		/// <param name="model">Owner model</param>
		/// <param name="modelType">Owner model type</param>
		/// <param name="reader">XML reader object</param>
		/// <param name="fieldName">field localization key resource name</param>
		private void FillMultiModelField(Model model, Type modelType, XmlReader reader, string fieldName)
		{
            if(reader.IsEmptyElement)
                return;
			ReadToNextNonWhiteSpace(reader);
			if (reader.Name != "model")
			{
				return;
			}

			PropertyInfo propertyInfo = modelType.GetProperty(fieldName);
			object fieldObj = propertyInfo.GetValue(model, null);
			var addMethod = propertyInfo.PropertyType.GetMethod("Add");

			while (reader.NodeType != XmlNodeType.EndElement && reader.Name != "multiModelField")
			{
				Model embeddedModel = CreateModel(reader);
				addMethod.Invoke(fieldObj, new object[] {embeddedModel});

				ReadToNextNonWhiteSpace(reader);
			}
		}

		/// <summary>
		/// Fill a field with single type model
		/// reader position should be at single model filed element
		/// </summary>
		/// <param name="model">Owner model</param>
		/// <param name="modelType">Owner model type</param>
		/// <param name="reader">XML reader object</param>
		/// <param name="fieldName">field localization key resource name</param>
		private void FillSingleModelField(Model model, Type modelType, XmlReader reader, string fieldName)
		{
			ReadToNextNonWhiteSpace(reader);

			if (reader.Name != "model")
			{
				return;
			}

			Model embeddedModel = CreateModel(reader);

			var propertyInfo = modelType.GetProperty(fieldName);
			var fieldObj = propertyInfo.GetValue(model, null);

			var valuePropertyInfo = propertyInfo.PropertyType.GetProperty("Value");
			valuePropertyInfo.SetValue(fieldObj, embeddedModel, null);
		}
        
		/// <summary>
		/// Fill a model field with multiple values
		/// reader position should be at multifield filed element
		/// </summary>
		/// <param name="model">Owner model</param>
		/// <param name="modelType">Owner model type</param>
		/// <param name="reader">XML reader object</param>
		/// <param name="fieldValueType">sub field value type</param>
		/// <param name="fieldName">field localization key resource name</param>
        private void FillMultiField(Model model, Type modelType, XmlReader reader, Type fieldValueType, String fieldName)
		{
		    if (reader.IsEmptyElement)
		        return;
			ReadToNextNonWhiteSpace(reader);
			if (reader.Name != "value")
			{
				return;
			}

			PropertyInfo propertyInfo = modelType.GetProperty(fieldName);
			object fieldObj = propertyInfo.GetValue(model, null);

			Type typedValueType = propertyInfo.PropertyType.GetGenericArguments()[0];
			MethodInfo addMethod = propertyInfo.PropertyType.GetMethod("Add", new[] {typedValueType});

			while (reader.NodeType != XmlNodeType.EndElement && reader.Name != "multiField")
			{
				string pureValue = reader.ReadString();
				
				// convert pure string to typed value
				object typedValue = StringToRealObject(pureValue, fieldValueType);
				// The element type is taken from the object actually stored in the property, which
				// may be more specific than the property's declared type.
				Type concreteFieldType = fieldObj.GetType().GetGenericArguments()[0];
				if (typedValue.GetType() != concreteFieldType)
				{
					// just values we for now
					typedValue = ConvertValue(propertyInfo, concreteFieldType, typedValue);
				}

				addMethod.Invoke(fieldObj, new[] {typedValue});

				ReadToNextNonWhiteSpace(reader);
			}
		}

		/// <summary>
		/// Fill a model field with single value
		/// reader position should be at simple field element
		/// fieldValueType and fieldNameId are filled from parseFielNameAndTypeFromAttribute
		/// </summary>
		/// <param name="model">Owner model</param>
		/// <param name="modelType">Owner model type</param>
		/// <param name="reader">XML reader object</param>
		/// <param name="fieldValueType">sub field value type</param>
		/// <param name="fieldName">field localization key resource name</param>
        private void FillSimpleField(Model model, Type modelType, XmlReader reader, Type fieldValueType, String fieldName)
		{
			ReadToNextNonWhiteSpace(reader);

			if (reader.Name != "value")
			{
				return;
			}

			var textValue = reader.ReadString();
			
			if (fieldName == "attachment_extracted_path")
			{
				// Models that are attachments get the payload themselves. Otherwise the path
				// belongs to a message whose attachment must be found first.
				if (model is Attachment)
				{
					FillAttachmentData(model, textValue);
				}
				else
				{
					FillAttachmentDataOld(model, modelType, textValue);
				}
                return;
            }
			if (fieldName == "voicemail_extracted_path")
			{
				FillVoicemailData(model, textValue);
                return;
            }
			if (fieldName == "contactphoto_extracted_path")
			{
				FillContactPhotoData(model, textValue);
                return;
            }
			else
			{
				var valueObj = StringToRealObject(textValue, fieldValueType);
				if (valueObj == null)
				{
					return;
				}

				var propertyInfo = GetHighestProperty(modelType, fieldName);
				if (propertyInfo == null)
				{
					return;
				}

				var fieldObj = propertyInfo.GetValue(model, null);

				var valuePropertyInfo = propertyInfo.PropertyType.GetProperty("Value");
				var concreteFieldType = valuePropertyInfo.PropertyType;
				if (valueObj.GetType() != concreteFieldType)
				{
					// just values we for now
					valueObj = ConvertValue(propertyInfo, concreteFieldType, valueObj);
				}

				if (valueObj != null) valuePropertyInfo.SetValue(fieldObj, valueObj, null);
			}
		}

		/// <summary>
		/// Converts a value whose runtime type differs from the target type. If the property has a
		/// ReportConverterAttribute, its functions are applied in order, and the result must match
		/// targetType exactly. Failing that, a value of type T passes through when the target is
		/// Nullable&lt;T&gt;. All other cases log and return null, which callers treat as "skip
		/// this value".
		/// </summary>
		private object ConvertValue(PropertyInfo propertyInfo, Type targetType, object value)
		{
			var result = value;

			// IMPORTANT NOTE: hack for UFED convertors as we don't want to change plugins
			// check if should use converter function
			var convertorAttributes = (ReportConverterAttribute[])propertyInfo.GetCustomAttributes(typeof(ReportConverterAttribute), false);
			if (convertorAttributes.Length > 0)
			{
				var convertorAttribute = convertorAttributes[0];
				foreach (var convertorFunction in convertorAttribute.ConverterFunctions)
				{
					// Each function name has the form "Namespace.Class.Method,Assembly". For
					// example, "Lib.Conv.ToFoo,LibAsm" gives the type "Lib.Conv,LibAsm" and the
					// method "ToFoo". The split uses the last '.' and the last ',' in the string.
					var namespaceDotIndex = convertorFunction.LastIndexOf(".");
					var namespaceName = convertorFunction.Substring(0, namespaceDotIndex);
					var assemblyName = convertorFunction.Substring(convertorFunction.LastIndexOf(",") + 1);
					var className = namespaceName + "," + assemblyName;
					var classType = Type.GetType(className);
					if (classType == null)
					{
						TraceService.Trace(TraceLevel.Error, "Unable to locate convertor class for type {0}. Will be skipped", value.GetType());
						ServiceLog.Error("Unable to locate convertor {0} class for type {0}. Will be skipped", className, value.GetType());
						return null;
					}

					var functionName = convertorFunction.Substring(namespaceDotIndex + 1, convertorFunction.LastIndexOf(",") - namespaceDotIndex - 1);
					var methodInfo = classType.GetMethod(functionName, BindingFlags.Public | BindingFlags.Static);
					if (methodInfo == null)
					{
						TraceService.Trace(TraceLevel.Error, "Unable to locate convertor function for type {0}. Will be skipped", value.GetType());
						ServiceLog.Error("Unable to locate convertor {0} class for type {0}. Will be skipped", functionName, value.GetType());
						return null;
					}

					var valueType = methodInfo.GetParameters()[0].ParameterType;
					// The match is made against the type of the original value, while the argument
					// passed is the running result of the earlier functions.
					if (value.GetType() == valueType)
					{
                        result = methodInfo.Invoke(null, new[] { result });
					}
				}

                // check again that it worked
				if (result.GetType() != targetType)
				{
					TraceService.Trace(TraceLevel.Error, "Unable to convert {0} to type {1}. Value will be skipped.", value.GetType(), targetType);
					ServiceLog.Error("Unable to convert {0} from type {1} to target type {2}. Something wrong with convertors chain.", value, value.GetType(), targetType);
					return null;
				}

				return result;
			}

			//check nullable Enum
            if (targetType.IsGenericType && (targetType.GetGenericTypeDefinition() == typeof(Nullable<>)) && (targetType.GetGenericArguments()[0] == value.GetType()))
		    {
		        // Reflection accepts a boxed T wherever a T? is expected, so the value can be set
		        // or added as it is.
		        return value;
		    }

			TraceService.Trace(TraceLevel.Error, "Convertor isn't supplied to convert values from type {0} to type {1}. Value will be skipped.", value.GetType(), targetType);
			ServiceLog.Error("Convertor isn't supplied to convert values from type {0} to type {1}. Values will be skipped.", value.GetType(), targetType);
			return null;
		}

		/// <summary>
		/// Binds an attachment model's payload as Data.Source. In archives, backslashes become '/'
		/// and the entry is opened. On disk, the path is combined with the report folder. A missing
		/// payload is logged, and Data.Source is left as it was.
		/// </summary>
		private void FillAttachmentData(Model model, string localFilePath)
		{
			var attachmentModel = model as Attachment;

			if (attachmentModel == null)
				return;

			if (this._isUfdr)
			{
				var pathInZipFile = localFilePath.Replace("\\", "/");
				var stream = GetEntryStream(pathInZipFile);
				if (stream != null)
				{
					var chunk = new Chunk(stream, 0, stream.Length);
					attachmentModel.Data.Source = new MemoryRange(chunk);
				}
			}
			else
			{
				string filepath = LongPath.Combine(this._reportDir, localFilePath);
				if (LongFile.Exists(filepath))
				{
					attachmentModel.Data.Source = GetMemoryRange(filepath);
				}
				else
				{
					ServiceLog.Error("File {0} not found in report files!", localFilePath);
				}
			}
		}

		/// <summary>
		/// Wraps the payload in a new file node and assigns it to the photo field. That node has no
		/// id, so nothing else can reference it.
		/// </summary>
		private void FillContactPhotoData(Model model, string localFilePath)
		{
			var contactPhotoModel = model as ContactPhoto;

			if (contactPhotoModel == null)
				return;

			if (this._isUfdr)
			{
				var pathInZipFile = localFilePath.Replace("\\", "/");
				var stream = GetEntryStream(pathInZipFile);
				if (stream != null)
				{
					var chunk = new Chunk(stream, 0, stream.Length);
					var file = new Node(NodeType.File) {Data = new MemoryRange(chunk)};
					contactPhotoModel.PhotoNode.Value = file;
				}
			}
			else
			{
				string filepath = LongPath.Combine(this._reportDir, localFilePath);
				if (LongFile.Exists(filepath))
				{
					var file = new Node(NodeType.File) {Data = GetMemoryRange(filepath)};
					contactPhotoModel.PhotoNode.Value = file;
				}
				else
				{
					ServiceLog.Error("File {0} not found in report files!", localFilePath);
				}
			}
		}

		/// <summary>
		/// Wraps the payload in a new file node and assigns it to the voicemail's recording field,
		/// using the same archive and disk lookup as the other payload loaders.
		/// </summary>
		private void FillVoicemailData(Model model, string localFilePath)
		{
			var voicemailModel = model as Voicemail;

			if (voicemailModel == null)
				return;

			if (this._isUfdr)
			{
				var pathInZipFile = localFilePath.Replace("\\", "/");
				var stream = GetEntryStream(pathInZipFile);
				if (stream != null)
				{
					var chunk = new Chunk(stream, 0, stream.Length);
					var file = new Node(NodeType.File) {Data = new MemoryRange(chunk)};
					voicemailModel.Recording.Value = file;
				}
			}
			else
			{
				string filepath = LongPath.Combine(this._reportDir, localFilePath);
				if (LongFile.Exists(filepath))
				{
					var file = new Node(NodeType.File) {Data = GetMemoryRange(filepath)};
					voicemailModel.Recording.Value = file;
				}
				else
				{
					ServiceLog.Error("File {0} not found in report files!", localFilePath);
				}
			}
		}

		/// <summary>
		/// Handles the layout where the extracted path is stored on the message instead of on the
		/// attachment. An instant message fills its single attachment. A mail message picks the
		/// first attachment whose Filename exactly equals the path's file name; for example,
		/// "att\1\report.pdf" matches an attachment named "report.pdf".
		/// </summary>
		private void FillAttachmentDataOld(Model model, Type modelType, string localFilePath)
		{
			if (typeof(InstantMessage).IsAssignableFrom(modelType))
			{
				var instantMessage = (InstantMessage)model;

                if (this._isUfdr)
                {
                    var pathInZipFile = localFilePath.Replace("\\", "/");
                    var stream = GetEntryStream(pathInZipFile);
                    if (stream != null)
                    {
                        var chunk = new Chunk(stream, 0, stream.Length);
                        instantMessage.Attachment.Value.Data.Source = new MemoryRange(chunk);
                    }
                }
                else
                {
                    var filepath = LongPath.Combine(this._reportDir, localFilePath);

                    if (LongFile.Exists(filepath))
                    {
                        instantMessage.Attachment.Value.Data.Source = GetMemoryRange(filepath);
                    }
                    else
                    {
                        ServiceLog.Error("File {0} not found in report files!", localFilePath);
                    }
                }
			}
			else if (typeof(MailMessage).IsAssignableFrom(modelType))
			{
				var filename = LongPath.GetFileName(localFilePath);

				var containingMail = (MailMessage)model;

				Attachment attachment = null;
				for (int i = 0; i < containingMail.Attachments.Count; i++)
				{
					if (containingMail.Attachments[i].Filename.Value == filename)
					{
						attachment = containingMail.Attachments[i];
						break;
					}
				}

				if (attachment == null)
				{
					ServiceLog.Error("File {0} not found in attachments!", filename);
					return;
				}

				if (this._isUfdr)
				{
					var pathInZipFile = localFilePath.Replace("\\", "/");
					var stream = GetEntryStream(pathInZipFile);
					if (stream != null)
					{
						var chunk = new Chunk(stream, 0, stream.Length);
						attachment.Data.Source = new MemoryRange(chunk);
					}
				}
				else
				{
					string filepath = LongPath.Combine(this._reportDir, localFilePath);
					if (LongFile.Exists(filepath))
					{
						attachment.Data.Source = GetMemoryRange(filepath);
					}
					else
					{
						ServiceLog.Error("File {0} not found in report files!", localFilePath);
					}
				}
			}
		}

		/// <summary>
		/// Builds each "entityBookmark" and adds it to the project, stamped with the project's
		/// Guid. Bookmarks whose entity is a skipped HexBookmark model are dropped. Only bookmarks
		/// with a resolved entity mark that entity as excluded, and bookmarks without an entity are
		/// still added.
		/// </summary>
		private void ParseBookmarks(XmlReader reader)
		{
		    while (reader.Read() && !IsCanceled)
		    {
		        switch (reader.NodeType)
		        {
		            case XmlNodeType.Element:
		                if (reader.Name == "entityBookmark")
		                {
		                    var bookmark = HandleBookmarkItem(reader);
                            if (!_skippedModels.Contains(bookmark.Entity))
                            {
                                bookmark.ProjectGuid = DataStore.ProjectState.Guid;
                                DataStore.ProjectState.EntityBookmarks.Add(bookmark);
                                if (bookmark.Entity != null)
                                    _bookmarkExclusionManager.SetExcluded(bookmark.Entity.Id, true);
                            }
		                }
		                break;

		            case XmlNodeType.EndElement:
		                if (reader.Name == "entityBookmarks")
		                    return;
		                break;

		            case XmlNodeType.SignificantWhitespace:
		                break;

		            case XmlNodeType.Whitespace:
		                // skip whitespace
		                break;

		            default:
		                TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
		                ServiceLog.Error("Unexpected report format! Node={0}", reader);
		                break;
		        }
		    }
		}

		/// <summary>
		/// Starts the bookmark from its "name" attribute, applies each "field" child through
		/// ReadField, and returns at the closing "entityBookmark" tag. It also returns at the end
		/// of the document.
		/// </summary>
		private EntityBookmark HandleBookmarkItem(XmlReader reader)
		{
			var bookmark = new EntityBookmark {Name = reader.GetAttribute("name")};
            while (reader.Read() && !IsCanceled)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name == "field")
							ReadField(bookmark, reader);
						break;

					case XmlNodeType.EndElement:
						if (reader.Name == "entityBookmark")
							return bookmark;
						break;

					case XmlNodeType.SignificantWhitespace:
						break;
					
					case XmlNodeType.Whitespace:
						// skip whitespace
						break;

					default:
						TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
						ServiceLog.Error("Unexpected report format! Node={0}", reader);
						break;
				}
			}
			return bookmark;
		}
        
		/// <summary>
		/// Reads one named field of a bookmark from its "value" child. Once a non-blank value has
		/// been read, it is applied after every following node until the closing "field" tag. The
		/// same value may be applied more than once, and the result is the same each time.
		/// </summary>
		private void ReadField(EntityBookmark bookmark, XmlReader reader)
		{
			string fieldName = String.Empty;
			string fieldValue = string.Empty;
			Type fieldValueType;
			if (GetFieldNameAndTypeFromAttribute(reader, out fieldValueType, out fieldName))
			{
			    while (reader.Read())
			    {
			        switch (reader.NodeType)
			        {
			            case XmlNodeType.Element:
			                if (reader.Name == "value")
			                    fieldValue = reader.ReadString();
			                break;

			            case XmlNodeType.EndElement:
			                if (reader.Name == "field")
			                    return;
			                break;

			            case XmlNodeType.SignificantWhitespace:
			                break;

			            case XmlNodeType.Whitespace:
			                // skip whitespace
			                break;

			            default:
			                TraceService.Trace(TraceLevel.Error, "Unexpected report format!");
			                ServiceLog.Error("Unexpected report format! Node={0}", reader);
			                break;
			        }
			        if (string.IsNullOrWhiteSpace(fieldValue)) continue;
			        switch (fieldName)
			        {
			            case "BookmarkId":
			                // Convert.ToInt32 throws on text that isn't an integer.
			                bookmark.BookmarkId = Convert.ToInt32(fieldValue);
			                break;
			            case "Index":
			                bookmark.Index = Convert.ToInt32(fieldValue);
			                break;
			            case "Description":
			                bookmark.Description = fieldValue;
			                break;
			            case "EntityTypeName":
			                bookmark.EntityTypeName = fieldValue;
			                break;
			            case "CreationDate":
			                bookmark.CreationDate = ParseTimeFormat(fieldValue);
			                break;
			            case "LastModifiedDate":
			                try
			                {
			                    bookmark.LastModifiedDate = ParseTimeFormat(fieldValue);
			                }
			                catch (Exception)
			                {
			                    ServiceLog.Error("LastModifiedDate field on bookamrk {0} not valid , assigned a default value of creation date", bookmark.Name);
			                    bookmark.LastModifiedDate = bookmark.CreationDate;
			                }
			                break;
			            case "EntityGuid":
			                // Ids are remapped through _idDictionary, so the bookmarked object
			                // must appear earlier in the document. The lookup searches parsed
			                // models, then skipped models, then file nodes. An id that is not in
			                // the map leaves Entity unset.
			                if (_idDictionary.ContainsKey(fieldValue))
			                {
			                    Guid newId = _idDictionary[fieldValue];
			                    var entity = _parsedModels.FirstOrDefault(m => m.Id.Equals(newId)) ?? _skippedModels.FirstOrDefault(m => m.Id.Equals(newId));
			                    if (entity != null)
			                    {
			                        bookmark.Entity = entity;
			                    }
			                    else
			                    {
			                        Node node = null;
			                        _nodesDictionary.TryGetValue(newId, out node);
			                        bookmark.Entity = node;
			                    }
			                }
			                break;
			            default:
			                break;
			        }
			    }
			}
		}

	    /// <summary>
	    /// Uses DateTimeOffset.TryParse with the current culture. Empty or unparsable text gives a
	    /// timestamp at DateTimeOffset.MinValue instead of throwing. Text with no offset is read
	    /// using the local offset.
	    /// </summary>
	    private static TimeStamp ParseTimeFormat(string dateTime)
	    {
	        DateTimeOffset dateTimeOffset;
	        var result = new TimeStamp(DateTimeOffset.MinValue);
	        if (!string.IsNullOrEmpty(dateTime) && DateTimeOffset.TryParse(dateTime, out dateTimeOffset))
	        {
	            result = new TimeStamp(dateTimeOffset);
	        }
	        return result;
	    }

		/// <summary>
		/// Reads the "name" attribute and, for ordinary fields, the value type. "jumptargets"
		/// always succeeds without a name or type, "nodeField" succeeds with a name but no type,
		/// and every other element needs both a name and a type that resolves.
		/// </summary>
		private bool GetFieldNameAndTypeFromAttribute(XmlReader reader, out Type fieldValueType, out string fieldName)
		{
			fieldValueType = null;
			fieldName = reader.GetAttribute("name");

			if (reader.Name == "jumptargets")
				return true;
				
			if (string.IsNullOrEmpty(fieldName))
			{
				TraceService.Trace(TraceLevel.Error, "Name attribute is missing for {0} type field", fieldValueType);
				ServiceLog.Error("Name attribute is missing for {0} type field. Reader = {1}", fieldValueType, reader);
				return false;
			}

			if (reader.Name == "nodeField")
				return true;

			// get type
			fieldValueType = GetTypeFromAttribute(reader);
			if (fieldValueType == null)
			{
				return false;
			}

			return true;
		}
	    
		/// <summary>
		/// Convert real Data String to a real typed .net object
		/// support
		/// propertyValueType is mandatory
		/// </summary>
		/// <param name="stringValue">Data value to convert to typed object</param>
		/// <param name="realType">real target type</param>
		/// <returns>typed value corresponds with stringValue</returns>
		private object StringToRealObject(String stringValue, Type realType)
		{
            if (realType == typeof(String))
            {
                return stringValue;
            }

		    try
		    {
		        if (realType.IsEnum)
		        {
		            return Enum.Parse(realType, stringValue, false);
		        }

		        // some node field value is write in external file format in special case where its not we want to find the node from its id
		        if (realType == typeof (Node))
		        {
		            // Format is: "C:/Analyzer_Input/_140_Files_SYV1R_A.die' (path='filesystem/store0/img_140_Files_SYV1R_A.die') "
		            int firstQuoteIndex = stringValue.IndexOf('\'');
		            var path = stringValue.Substring(firstQuoteIndex + 1, stringValue.IndexOf('\'', firstQuoteIndex + 1) - firstQuoteIndex - 1);
		            Node node;
		            foreach (FileSystem fileSystem in DataStore.FileSystems)
		            {
		                if (fileSystem.TryGetByPath(path, out node))
		                {
		                    return node;
		                }
		            }
		            return null;
		        }

		        TypeConverter converter = TypeDescriptor.GetConverter(realType);
		        if (converter == null)
		        {
		            TraceService.Trace(TraceLevel.Error, "Failed converting values, some data wasn't loaded.", stringValue, realType);
		            ServiceLog.Error("Couldn't convert {0} to type {1} because converter wasn't found!", stringValue, realType);
		            return null;
		        }

		        return converter.ConvertFromInvariantString(stringValue);

		    }
		    catch (Exception e)
		    {
		        TraceService.Trace(TraceLevel.Error, "Failed converting {0} to type {1}", stringValue, realType);
		        ServiceLog.Error("Failed converting {0} to type {1}", stringValue, realType);
		        ServiceLog.Error(e);
		    }
			return null;
		}

        /// <summary>
		/// Convert type attribute found while reading report XML into type format while loding
		/// </summary>
		/// <param name="reader">XMl reader object</param>
		/// <returns>type for file instance generated for corressponding attribute</returns>
		private Type GetTypeFromAttribute(XmlReader reader)
		{
			var typeAttribute = reader.GetAttribute("type");

			if (string.IsNullOrEmpty(typeAttribute))
			{
				TraceService.Trace(TraceLevel.Error, "Report format error - type attribute is missing. Some models or fields won't be loaded.");
				ServiceLog.Error("Type attribute is missing. Reader = {0}", reader);
				return null;
			}

			// check if in cache
			Type stateType;
			if (_typesCache.TryGetValue(typeAttribute, out stateType))
			{
				return stateType;
			}

			foreach (Tuple<string, string> tuple in _typesNamespaces)
			{
				var ns = tuple.Item1 + "." + typeAttribute + (tuple.Item2 == null ? "" : "," + tuple.Item2);
				stateType = Type.GetType(ns);

				if (stateType != null)
				{
					_typesCache.Add(typeAttribute, stateType);
					return stateType;
				}
			}

			TraceService.Trace(TraceLevel.Error, "Type {0} found in report is not supported. Skipped.", typeAttribute);
			ServiceLog.Error("Type {0} wasn't found, Reader = {1}", typeAttribute, reader);
			return null;
		}

		/// <summary>
		/// fill model attribute from repor XML reader attribute values
		/// </summary>
		/// <param name="model">Model instance to fill</param>
		/// <param name="reader">XML reader object</param>
		private void FillModelFromAttributes(Model model, XmlReader reader)
		{
			var id = reader.GetAttribute("id");
			if(id != null && !_idDictionary.ContainsKey(id))
			{
				_idDictionary.Add(id, model.Id);
			}

			// fill deleted state
			string deleted = reader.GetAttribute("deleted_state");
			if (string.IsNullOrEmpty(deleted))
			{
				TraceService.Trace(TraceLevel.Warning, "Deleted state not set for model {0}", model);
				ServiceLog.Warning("Deleted state not set for model {0}. Reader = {1}", model, reader);
			}
			else
			{
				model.Deleted = (DeletedState)Enum.Parse(typeof(DeletedState), deleted);
			}

			// fill decoding confidence
			string decodingConfidence = reader.GetAttribute("decoding_confidence");
			if (!string.IsNullOrEmpty(decodingConfidence))
			{
				model.DecodingConfidence = (DecodingConfidence)Enum.Parse(typeof(DecodingConfidence), decodingConfidence);
			}
		}
        
		/// <summary>
		/// Walks from the given type up through its base types, checking only the properties each
		/// type declares itself, and returns the first match. This finds the most derived
		/// declaration and avoids the ambiguity that a plain GetProperty raises when a derived type
		/// hides a base property. Returns null if no type declares the name.
		/// </summary>
		private static PropertyInfo GetHighestProperty(Type type, string propertyName)
		{
			while (type != null)
			{
				var propertyInfo = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (propertyInfo != null)
				{
					return propertyInfo;
				}
				type = type.BaseType;
			}
			return null;
		}

		/// <summary>
		/// Skip all nodes till a closing tag with a name same as current one is found
		/// Used mainly for skipping unsupported nodes
		/// </summary>
		private void SkipElement(XmlReader reader)
		{
			var elementName = reader.Name;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement &&
					reader.Name == elementName)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Move the XML reader to the next non whitespace node
		/// </summary>
		/// <param name="reader">XML reader object</param>
		private void ReadToNextNonWhiteSpace(XmlReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Whitespace)
				{
					return;
				}
			}
		}
	}
}
