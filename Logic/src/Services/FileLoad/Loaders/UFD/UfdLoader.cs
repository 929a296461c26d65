/*
 * Reads a .ufd descriptor and turns it into project state. Header fields become project properties
 * and extraction data, and the DeviceInfo section becomes metadata fields. Each entry of the Dumps
 * section is handed to a per-type loader, which yields file systems or memory images; dumps listed
 * with a PartsCount are loaded part by part and their chunks joined into one image. LoadFile with
 * a ProjectState does all of this at once. LoadFile with an IUfdDataCreator only records image
 * locations, which CreateProjectOutOfDevice later loads, splitting multi-part paths packed with
 * FILE_SPLITER. Manual-evidence and cloud extractions also read an index.xml beside the .ufd, and
 * inner-loader progress is relayed through two static events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Zalvetor.Common.Services.Common.Ufd;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Zalvetor.Logger;
using Zalvetor.Physical.Chains.Domain;
using Data;
using Data.Core;
using Data.Files;
using Data.Memory;
using Data.Store;
using Logic.Services.Project;
using Logic.Services.Reports;
using Plugins.FileLoad;
using Services.Application;
using Services.Logger;
using Services.Trace;
using Utils;
using Utils.Data;
using Utils.Extensions;
using Utils.LongPaths;
using Utils.Streams;
using Utils.Types;
using Utils.Collections;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;

namespace Logic.Services.FileLoad.Loaders.UFD
{
     /// <summary>
     /// Registers the loader under a display name, a file pattern and a fixed identifier.
     /// CreateProjectOutOfDevice finds this registration again by loader type and copies its Guid
     /// onto the project.
     /// </summary>
     [FileLoader("UFED dump (*.ufd)", "*.ufd", "54b1d1ab-77e4-406e-9dbd-a2467cad53c1", 0.1f)]
     public class UfdLoader : IFileLoader
     {
          /// <summary>
          /// Packs several part paths into the single Path string of an image location, each path
          /// followed by one separator. CreateProjectOutOfDevice splits on it and drops the empty
          /// entries: two parts give "a.bin\r\nb.bin\r\n", which splits into a.bin, b.bin and a
          /// trailing empty string.
          /// </summary>
          public const string FILE_SPLITER = "\r\n";

          /// <summary>
          /// Each property here maps a dump name to a file path relative to the .ufd folder. The
          /// dump name may also name a section with that dump's settings, and the file value may
          /// name a section listing its parts.
          /// </summary>
          public const string DUMPS_SECTION = "Dumps";
          /// <summary>
          /// Property in a dump's own section that gives its UfdType, parsed case-insensitively.
          /// ReadMetaData leaves it out when copying section properties into image metadata, while
          /// the load methods copy it.
          /// </summary>
          private const string TYPE = "Type";
          /// <summary>
          /// Section whose properties are keyed by a dump's file value or an evidence file name and
          /// hold its MD5 string.
          /// </summary>
          private const string MD5_SECTION = "MD5";
          /// <summary>
          /// Section keyed like the MD5 section, holding SHA-256 strings; ReadHashes reads it after
          /// MD5.
          /// </summary>
          private const string SHA256_SECTION = "SHA256";
          /// <summary>
          /// Number of parts a split dump has; parsed with Convert.ToInt32, so non-numeric text
          /// throws and fails that dump only.
          /// </summary>
          private const string PARTS_COUNT = "PartsCount";
          /// <summary>
          /// Prefix for numbered part entries, counted from 1, so PartsCount 2 looks up Part1 and
          /// Part2.
          /// </summary>
          private const string PART = "Part";

          #region Events

          /// <summary>
          /// Static, so subscribers get progress from every inner loader instance without holding
          /// this loader; raised only through OnFileSystemReadBegan.
          /// </summary>
          public static event Action<int> OnFileSystemReadStarted;
          /// <summary>
          /// Raised through OnFileSystemReadAdvanced as the inner loaders advance; the int is
          /// passed on unchanged.
          /// </summary>
          public static event Action<int> OnFileAdvanced;

          #endregion

          /// <summary>
          /// ExtractionType must be set on the project before LoadUfd runs, because LoadUfd checks
          /// it to decide whether to read manual evidence. ParseExtractionType throws on an
          /// unrecognised type name, and the project is then left partly filled.
          /// </summary>
          public void LoadFile(string path, ProjectState projectState)
          {
               var ufdFile = new UfdFile(path);

               projectState.Name = Path.GetFileNameWithoutExtension(path);
               projectState.FullName = ufdFile.FullName;
               projectState.Device = ufdFile.Device;
               projectState.ExtractionMethod = ufdFile.ExtractionMethod;
               projectState.ExtractionType = ParseExtractionType(ufdFile.ExtractionType);
               projectState.UfdVer = ufdFile.UfdVer;

               InsertExtractionDataIntoProject(projectState, ufdFile);
               projectState.DataStore.DeviceInfo.AddRange(ReadDeviceInfo(ufdFile));

               LoadUfd(projectState, Path.GetDirectoryName(path), ufdFile);
          }

          /// <summary>
          /// Returns false without reading the file when the application service flag is set. An
          /// extraction type that cannot be parsed throws LoaderException instead of returning
          /// false. A Report device or a Logical, ManualEvidence or Cloud extraction loads without
          /// any license check. Every other case, Unknown included, needs the PhysicalFileLoader
          /// feature: a Physical dump from any device other than Report is refused when that
          /// feature is not allowed.
          /// </summary>
          public bool CanLoad(string path)
          {
               if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                    return false;

               var ufdFile = new UfdFile(path);
               Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum extractionTypeEnum;
               if (!TryParseExtractionType(ufdFile.ExtractionType, out extractionTypeEnum))
               {
                    TraceService.Trace(TraceLevel.Error, "Extraction type ({0}) could not be parsed.",
                                       ufdFile.ExtractionType);
                    throw new LoaderException();
               }
               bool isCloudOrLogicalOrManualEvidence = (ufdFile.Device == "Report" ||
                                                        extractionTypeEnum ==
                                                        Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.
                                                            Logical ||
                                                        extractionTypeEnum ==
                                                        Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.
                                                            ManualEvidence ||
                                                        extractionTypeEnum ==
                                                        Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.
                                                            Cloud);
               if (!isCloudOrLogicalOrManualEvidence)
               {
                    if (!ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalFileLoader"))
                         return false;
               }
               return true;
          }

          /// <summary>
          /// Only Physical, Logical and File get a localized name. Every other type returns an
          /// empty string, so InsertExtractionDataIntoProject adds no extraction-type entry for
          /// them.
          /// </summary>
          private static string GetLocalizeExtractionType(ExtractionTypeEnum extractionType)
          {
               string res = string.Empty;
               switch (extractionType)
               {
                    case Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.Physical:
                         res = ResourceService.GetString("Physical");
                         break;
                    case Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.Logical:
                         res = ResourceService.GetString("Logical");
                         break;
                    case Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.File:
                         res = ResourceService.GetString("GlobalFileSystem");
                         break;
               }
               return res;
          }

          /// <summary>
          /// Each value goes through AddExtractionData, so a blank field in the file keeps whatever
          /// entry the project already had. Times are normalised by FixDateTimeFormat first.
          /// </summary>
          private static void InsertExtractionDataIntoProject(ProjectState projectState, UfdFile ufdFile)
          {
               AddExtractionData(projectState, ExtractionDataNames.START_TIME,
                                 FixDateTimeFormat(ufdFile.ExtractionStartTime));
               AddExtractionData(projectState, ExtractionDataNames.END_TIME, FixDateTimeFormat(ufdFile.ExtractionEndTime));
               AddExtractionData(projectState, ExtractionDataNames.UNIT_IDENTIFIER, ufdFile.ExtractionUnitIdentifier);
               AddExtractionData(projectState, ExtractionDataNames.UNIT_VERSION, ufdFile.ExtractionUnitVersion);
               AddExtractionData(projectState, ExtractionDataNames.SELECTED_MANUFACTURER, ufdFile.SelectedManufacturer);
               AddExtractionData(projectState, ExtractionDataNames.SELECTED_DEVICE_NAME, ufdFile.SelectedDevice);
               AddExtractionData(projectState, ExtractionDataNames.CONNECTION_TYPE, ufdFile.ExtractionConnectionType);
               AddExtractionData(projectState, ExtractionDataNames.IS_ENCRYPTED, ufdFile.IsEncrypted.ToString());
               AddExtractionData(projectState, ExtractionDataNames.BACKUP_PASSWORD, ufdFile.BackupPassword);
               // Parses the raw type again here because this method is also called from
               // CreateProjectOutOfDevice, which has not parsed it.
               var extractiontype = GetLocalizeExtractionType(ParseExtractionType(ufdFile.ExtractionType));
               if (!string.IsNullOrWhiteSpace(extractiontype))
               {
                    AddExtractionData(projectState, ExtractionDataNames.EXTRACTION_TYPE, extractiontype);
               }
               if (!string.IsNullOrWhiteSpace(ufdFile.ExtractionId))
               {
                    AddExtractionData(projectState, ExtractionDataNames.EXTRACTION_ID, ufdFile.ExtractionId);
               }
               if (!string.IsNullOrWhiteSpace(ufdFile.SerialNumber))
               {
                    AddExtractionData(projectState, ExtractionDataNames.SERIAL_NUMBER, ufdFile.SerialNumber);
               }

          }

          /// <summary>
          /// Reformats a parsed value as a TimeStamp string. Empty input returns "", which
          /// AddExtractionData then ignores. Text that DateTimeOffset.TryParse rejects under the
          /// current culture is logged and returned unchanged, so the raw value still reaches the
          /// project.
          /// </summary>
          private static string FixDateTimeFormat(string dateTime)
          {
               if (string.IsNullOrEmpty(dateTime))
               {
                    return "";
               }

               var dtOffset = new DateTimeOffset();
               if (DateTimeOffset.TryParse(dateTime, out dtOffset))
               {
                    var timeStament = new TimeStamp(dtOffset);
                    return timeStament.ToString();
               }
                   
               LoggerService.WriteWarning("Can not convert date time : {0}", dateTime);
               return dateTime;
          }

          /// <summary>
          /// A lazy iterator. The section is looked up each time the sequence is enumerated, not
          /// when the method is called. A missing DeviceInfo section yields nothing. Each label
          /// comes from the resource key "DeviceInfo" plus the property name, and the raw name is
          /// used when the lookup returns null.
          /// </summary>
          private static IEnumerable<MetaDataField> ReadDeviceInfo(UfdFile ufd)
          {
               List<UfdProperty> deviceProperties;
               if (ufd.Sections.TryGetValue("DeviceInfo", out deviceProperties))
               {
                    foreach (var deviceProperty in deviceProperties)
                    {
                         string translation = ResourceService.GetString("DeviceInfo" + deviceProperty.Name);
                         yield return new MetaDataField(translation ?? deviceProperty.Name, deviceProperty.Value);
                    }
               }
          }

          /// <summary>
          /// Records image locations on the creator without loading any data;
          /// CreateProjectOutOfDevice later turns them into a project. Device and type are set and
          /// old images cleared before the Dumps check, so a file with no Dumps section still
          /// resets the creator.
          /// </summary>
          public void LoadFile(string path, IUfdDataCreator creator)
          {
               var ufd = new UfdFile(path);

               creator.SetDevice(ufd.Device, ParseExtractionType(ufd.ExtractionType), ufd.ExtractionMethod, ufd.UfdVer);
               creator.ClearPreviousImages();

               List<UfdProperty> properties;
               if (!ufd.Sections.TryGetValue(DUMPS_SECTION, out properties))
               {
                    return;
               }

               foreach (var dump in properties)
               {
                    var name = dump.Name;
                    // An empty string stands in when GetDirectoryName returns null, so part paths
                    // resolve against the current directory.
                    var basePath = Path.GetDirectoryName(path) ?? string.Empty;
                    var @file = Path.Combine(basePath, dump.Value);
                    try
                    {
                         // by default return image.
                         var type = UfdType.Image;

                         List<UfdProperty> dumpSection;
                         if (ufd.Sections.TryGetValue(name, out dumpSection))
                         {
                              var typeProperty = dumpSection.FirstOrDefault(p => p.Name == TYPE);

                              if (typeProperty != null)
                              {
                                   // Enum.Parse throws on a name that is not a UfdType. The dump
                                   // is then skipped by the catch below, before any location is
                                   // added.
                                   type = (UfdType)Enum.Parse(typeof(UfdType), typeProperty.Value, true);
                              }
                         }

                        // When the dump has no section of its own, dumpSection is null here and
                        // the location carries a null section.
                        var loadResult = creator.AddImageLocation(type, name);
                        loadResult.UfdSection = dumpSection;

                        // The path is set only when the file exists, or, for a Folder type, when
                        // the directory exists. Otherwise the location keeps whatever path
                        // AddImageLocation gave it.
                        if (File.Exists(file) || (loadResult.UfdType == UfdType.Folder && Directory.Exists(file)))
                        {
                            loadResult.Path = file;
                        }

                         List<UfdProperty> partsSection;
                         // A section named after the dump's file value marks a split dump. Its
                         // part paths replace the single path, whether or not those files exist.
                         if (ufd.Sections.TryGetValue(dump.Value, out partsSection))
                         {
                             var partCount = partsSection.FirstOrDefault(p => p.Name == PARTS_COUNT);

                             if (partCount != null)
                             {
                                 // A count of zero or below leaves an empty Path with IsSplit
                                 // still set.
                                 var nofParts = Convert.ToInt32(partCount.Value);
                                loadResult.Path = string.Empty;
                                 // Missing part numbers are skipped: PartsCount 3 with only Part1
                                 // and Part3 present gives two paths.
                                 for (var partind = 1; partind <= nofParts; partind++)
                                 {
                                     var part = partsSection.FirstOrDefault(p => p.Name == PART + partind);

                                     if (part != null)
                                     {
                                         var partPath = Path.Combine(basePath, part.Value);
                                        loadResult.Path += partPath + FILE_SPLITER;
                                     }
                                 }
                                loadResult.IsSplit = true;
                             }
                         }

                         // Assigned once per dump with the same lazy sequence. It is never set
                         // when the Dumps section exists but is empty, or when every dump fails
                         // before this line.
                         creator.DeviceInfo = ReadDeviceInfo(ufd);
                    }
                    catch (Exception ex)
                    {
                         // One part is corrupted/missing doesn't mean we should fail entire project so continue reading other parts
                         TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, path,
                                            ex.Message);
                         ServiceLog.Error(ex);
                         // A failed dump does not stop the loop, and the locations already added
                         // for earlier dumps stay on the creator.
                         continue;
                    }
               }
          }

          // Don't overwrite existing extraction entry with null / empty value.
          private static void AddExtractionData(ProjectState projectState, string name, string value)
          {
               // Only null and empty are skipped, so a whitespace-only value still replaces an
               // existing entry.
               if (!string.IsNullOrEmpty(value))
               {
                    projectState.ExtractionData[name] = value;
               }
          }

          /// <summary>
          /// Builds a project from a device and the locations gathered by the creator path of
          /// LoadFile. A null device leaves Device empty and sets no name, but the locations are
          /// still loaded. Unlike LoadUfd, this reads no hashes, no per-image metadata sections and
          /// no manual evidence.
          /// </summary>
          public static ProjectState CreateProjectOutOfDevice(DeviceDefinition device,
                                                              IEnumerable<IImageLocation> imageLocations,
                                                              IEnumerable<MetaDataField> deviceInfo, string ufdPath)
          {
               var projectState = ProjectService.CreateNewProject();

               if (device != null)
               {
                    projectState.Device = device.Name;
                    // Sets three names at once from the device. With a .ufd path, Name and
                    // FullName are then overwritten below from the file.
                    projectState.Name = projectState.FullName = projectState.DeviceFullName = device.GetDeviceFullName();
                    projectState.FilePath = ufdPath;
                    if (!string.IsNullOrEmpty(ufdPath))
                    {
                         // The Guid comes from the registered loader entry, so the project records
                         // which loader can reopen its file.
                         var ufdLoader =
                              FileLoadService.AvailableFileLoaders.FirstOrDefault(
                                   t => t.Loader.GetType() == typeof(UfdLoader));
                         if (ufdLoader != null)
                         {
                              projectState.LoaderGuid = ufdLoader.Guid;
                         }
                         var ufdFile = new UfdFile(ufdPath);
                         projectState.Name = Path.GetFileNameWithoutExtension(ufdPath);
                         projectState.FullName = ufdFile.FullName;
                         InsertExtractionDataIntoProject(projectState, ufdFile);
                         projectState.DataStore.DeviceInfo.AddRange(ReadDeviceInfo(ufdFile));
                    }
                    else
                    {
                         // Passes through AddExtractionData, so this empty start time adds no
                         // entry.
                         AddExtractionData(projectState, ExtractionDataNames.START_TIME, string.Empty);
                         AddExtractionData(projectState, ExtractionDataNames.SELECTED_MANUFACTURER, device.Vendor);
                         AddExtractionData(projectState, ExtractionDataNames.SELECTED_DEVICE_NAME, device.Name);
                    }

               }
               else
               {
                    projectState.Device = string.Empty;
               }
               if (imageLocations != null)
               {
                    foreach (var imagesLocation in imageLocations)
                    {
                         if (imagesLocation.IsSplit)
                         {
                              var imageName = imagesLocation.Image;
                              var dumpSection = imagesLocation.UfdSection;
                              var type = imagesLocation.UfdType;
                              // StringSplitOptions.None keeps the empty string after the last
                              // separator; the Where below removes it and any empty entries in
                              // between.
                              var splits = imagesLocation.Path.Split(new string[] { FILE_SPLITER }, StringSplitOptions.None);
                              LoadSplitDataIntoProject(imageName, dumpSection, type, splits.Where((c) => c.Length>0).ToList(), projectState);
                         }
                         else
                         {
                              LoadDataIntoProject(imagesLocation.Image, imagesLocation.UfdSection, imagesLocation.UfdType, imagesLocation.Path, projectState);
                         }

                    }
               }

               return projectState;
          }

          /// <summary>
          /// Writes a .ufd through UfdService. A null device becomes a "binary" device with model
          /// "Binary". A null decoding method becomes an empty method description with an Unknown
          /// type. The file version is "0" for Unknown and "1.2" otherwise, and a null location
          /// list is passed on as null rather than as an empty sequence.
          /// </summary>
          public static void CreateUfdFile(DeviceDefinition deviceDefinition,
                                           DecodingMethodDefinition decodingMethodDefinition,
                                           IEnumerable<IImageLocation> imageLocations, string ufdPath)
          {
               if (deviceDefinition == null)
               {
                    deviceDefinition = new DeviceDefinition()
                              {
                                   Model = "Binary",
                                   Name = "binary",
                              };
               }

               if (decodingMethodDefinition == null)
               {
                    decodingMethodDefinition = new DecodingMethodDefinition()
                              {
                                   ExtractionMethod = new ExtractionMethodDefinition()
                                             {
                                                  Description = string.Empty
                                             },
                                   ExtractionType = Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.Unknown
                              };
               }

               ServiceManager.Get<UfdService>().CreateUfdFile(
                    deviceDefinition.Name,
                    deviceDefinition.Model,
                    decodingMethodDefinition.ExtractionMethod != null
                        ? decodingMethodDefinition.ExtractionMethod.Description
                        : string.Empty,
                    decodingMethodDefinition.ExtractionType.ToString(),
                    imageLocations != null ? imageLocations.Select(c => c.GetImageData()) : null,
                    ufdPath,
                    ufdVersion: decodingMethodDefinition.ExtractionType == ExtractionTypeEnum.Unknown ? "0" : "1.2");
          }

          /// <summary>
          /// For each dump, the type comes from the dump's own section and defaults to Image. If
          /// the file value names a section, only its PartsCount branch loads the dump; otherwise
          /// the single file is loaded. Hashes and metadata are then applied, and each dump's
          /// failure is logged before the loop moves on. Manual evidence is read last, after all
          /// dumps.
          /// </summary>
          private static void LoadUfd(ProjectState projectState, string basePath, UfdFile ufdFile)
          {
               var sections = ufdFile.Sections;
               List<UfdProperty> properties;
               if (sections.TryGetValue(DUMPS_SECTION, out properties))
               {
                    foreach (var dump in properties)
                    {
                         var name = dump.Name;
                         // basePath comes straight from Path.GetDirectoryName in LoadFile, so a
                         // path without a directory would make Path.Combine throw, and every dump
                         // would be skipped.
                         var file = Path.Combine(basePath, dump.Value);
                         try
                         {
                              // by default return image.
                              var type = UfdType.Image;

                              List<UfdProperty> dumpSection;
                              if (sections.TryGetValue(name, out dumpSection))
                              {
                                   var typeProperty = dumpSection.FirstOrDefault(p => p.Name == TYPE);

                                   if (typeProperty != null)
                                   {
                                        type = (UfdType)Enum.Parse(typeof(UfdType), typeProperty.Value, true);
                                   }
                              }


                              List<UfdProperty> partsSection;
                              if (sections.TryGetValue(dump.Value, out partsSection))
                              {
                                   var partCount = partsSection.FirstOrDefault(p => p.Name == PARTS_COUNT);

                                   if (partCount != null)
                                   {
                                        var nofParts = Convert.ToInt32(partCount.Value);
                                        var paths = new List<string>();
                                        // Parts keep their numbered order.
                                        // LoadSplitDataIntoProject joins chunks in that order, so
                                        // Part1's data comes first in the image.
                                        for (var partind = 1; partind <= nofParts; partind++)
                                        {
                                             var part = partsSection.FirstOrDefault(p => p.Name == PART + partind);

                                             if (part != null)
                                             {
                                                  var partPath = Path.Combine(basePath, part.Value);
                                                  paths.Add(partPath);
                                             }
                                        }
                                        // A PartsCount of zero passes an empty list; indexing its
                                        // first element throws inside LoadSplitDataIntoProject's
                                        // try.
                                        LoadSplitDataIntoProject(name, dumpSection, type,paths, projectState);
                                   }
                              }
                              else
                              {
                                   LoadDataIntoProject(name, dumpSection, type, file, projectState);
                              }

                              ImageCollection images = projectState.DataStore.Images;
                              // Hashes are matched by the dump's relative file value in the hash
                              // sections, then to the image whose file name is the combined full
                              // path.
                              ReadHashes(images, sections, dump.Value, file);
                              // Walks every image in the store, not only the one just loaded, so
                              // images from earlier dumps are visited again on each pass.
                              ReadMetaData(images, sections);
                         }
                         catch (Exception ex)
                         {
                              // One part is corrupted/missing doesn't mean we should fail entire project so continue reading other parts
                              TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, file,
                                                 ex.Message);
                              ServiceLog.Error(ex);
                              continue;
                         }
                    }
               }

               if (projectState.ExtractionType == ExtractionTypeEnum.ManualEvidence || projectState.ExtractionType == ExtractionTypeEnum.Cloud)
               {
                    // ManualEvidence maps to the Physical evidence kind and Cloud to the Cloud
                    // kind. The choice selects the store entries that ReadManualEvidence fills.
                    ManualEvidenceType evidenceType = projectState.ExtractionType == ExtractionTypeEnum.ManualEvidence ? ManualEvidenceType.Physical : ManualEvidenceType.Cloud;
                    // Marking the workspace as manual evidence
                    projectState.Device = "ManualEvidence";
                    ReadManualEvidence(evidenceType, ufdFile, projectState);
               }
          }

          private static void LoadDataIntoProject(string name, List<UfdProperty> dumpSection, UfdType type,
                                                  string path,
                                                  ProjectState projectState)
          {
               // CreateLoader sits outside the try, so an unsupported type throws to the caller.
               // LoadUfd's per-dump catch logs it there.
               var loader = CreateLoader(type);

                try
                {
                    loader.OnFileSystemReadStarted += OnFileSystemReadBegan;
                    loader.OnFileAdvanced += OnFileSystemReadAdvanced;

                    // The inner loader may produce a file system, an image, both or neither, and
                    // each is added only when non-null.
                    loader.Load(name, path, dumpSection, out var @filesystem, out var image);

                    if (filesystem != null)
                    {
                        projectState.DataStore.FileSystems.Add(filesystem);
                    }

                    if (image != null)
                    {
                        if (dumpSection != null)
                        {
                            foreach (var time in dumpSection)
                            {
                                // Every property of the dump's section goes into the image
                                // metadata here, the Type property included.
                                image.MetaData.Add(time.Name, time.Value);
                            }
                        }

                        projectState.DataStore.Images.Add(image);
                    }
                }
                catch (Win32Exception e)
                {
                    // Dispatcher.Invoke runs the message box on the UI thread and blocks the
                    // loading thread until it is closed. The error is then logged and not
                    // rethrown, so the dump is simply missing from the project.
                    Application.Current.Dispatcher.Invoke(
                        () => MessageBox.Show(Application.Current.MainWindow, e.Message));
                    TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, path, e.Message);
                    ServiceLog.Error(e);
                }
                catch (Exception ex)
                {
                    // No message box is shown when the entry assembly has the name tested here;
                    // the error is still traced and logged.
                    if (Assembly.GetEntryAssembly().GetName().Name != "RegressionMaker")
                    {
                        Application.Current.Dispatcher.Invoke(
                            () =>
                            MessageBox.Show(Application.Current.MainWindow,
                                            ex is PathTooLongException
                                                ? ResourceService.GetString("UfdLoaderPathTooLong")
                                                : ResourceService.GetString("UfdLoaderCouldNotLocateDumpFile")));
                    }
                    TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, path, ex.Message);
                    ServiceLog.Error(ex);
                }
                finally
                {
                    if (loader != null)
                    {
                        loader.OnFileSystemReadStarted -= OnFileSystemReadStarted;
                        loader.OnFileAdvanced -= OnFileSystemReadAdvanced;
                    }
                }
          }

          /// <summary>
          /// Loads each part path with the same inner loader and keeps only the memory chunks of
          /// each part's image; file system outputs are discarded. The result is one image named
          /// after the dump, with its file name taken from the first part and its memory made of
          /// all chunks in part order. Errors are shown and logged as in LoadDataIntoProject, and
          /// nothing is added to the store.
          /// </summary>
          private static void LoadSplitDataIntoProject(string name, List<UfdProperty> dumpSection, UfdType type,
                                                       List<string> paths,
                                                       ProjectState projectState)
          {
               var loader = CreateLoader(type);

               try
               {
                    // The combined image records only the first part's path, so lookups by file
                    // name, as in ReadHashes, must match that path.
                    var image = new Image(name, paths[0]);
                    var chunks = new List<Chunk>();

                    foreach (var path in paths)
                    {
                         loader.OnFileSystemReadStarted += OnFileSystemReadBegan;
                         loader.OnFileAdvanced += OnFileAdvanced;

                         FileSystem fileSystem;

                         Image currentImage;
                         loader.Load(name, path, dumpSection, out fileSystem, out currentImage);

                         if (currentImage != null)
                         {
                              chunks.AddRange(currentImage.Memory.Chunks);
                         }
                    }

                    if (dumpSection != null)
                    {
                         foreach (var time in dumpSection)
                         {
                              image.MetaData.Add(time.Name, time.Value);
                         }
                    }

                    // Replaces any memory the new Image had with a node built from every part's
                    // chunks, concatenated in part order.
                    image.Memory = new MemoryNode(name, chunks);

                    projectState.DataStore.Images.Add(image);
               }
               catch (Win32Exception e)
               {
                    Application.Current.Dispatcher.Invoke(
                               () => MessageBox.Show(Application.Current.MainWindow, e.Message));
                    TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, paths[0], e.Message);
                    ServiceLog.Error(e);
               }
               catch (Exception ex)
               {
                    if (Assembly.GetEntryAssembly().GetName().Name != "RegressionMaker")
                    {
                         Application.Current.Dispatcher.Invoke(
                             () => MessageBox.Show(Application.Current.MainWindow, ResourceService.GetString("UfdLoaderCouldNotLocateDumpFile")));
                    }
                    TraceService.Trace(TraceLevel.Error, "Failed to load dump {0} ({1}): {2}", name, paths[0], ex.Message);
                    ServiceLog.Error(ex);
               }
               finally
               {
                    if (loader != null)
                    {
                         loader.OnFileSystemReadStarted -= OnFileSystemReadStarted;
                         loader.OnFileAdvanced -= OnFileSystemReadAdvanced;
                    }
               }
          }


          /// <summary>
          /// Pairs a hash section name with the HashFunction used for the stored ImageHash and the
          /// metadata key.
          /// </summary>
          private struct DumpHashDescriptor
          {
               public string Name;
               public HashFunction HashFunction;
          }

          /// <summary>
          /// Checks MD5 first, then SHA256. In each section present, it looks for a property named
          /// exactly the relative file value, then finds the image by its full path. Example: an
          /// MD5 entry "dump.bin=…" with the dump value "dump.bin" gives the image loaded from
          /// basePath\dump.bin an "MD5" metadata entry and an MD5 ImageHash. A missing section,
          /// entry or image adds nothing.
          /// </summary>
          public static void ReadHashes(ImageCollection images, Dictionary<string, List<UfdProperty>> sections,
                                        string file, string path)
          {
               DumpHashDescriptor[] types = new[]
                                                      {
                                                           new DumpHashDescriptor
                                                                {
                                                                     Name = MD5_SECTION,
                                                                     HashFunction = HashFunction.MD5
                                                                },
                                                           new DumpHashDescriptor
                                                                {
                                                                     Name = SHA256_SECTION,
                                                                     HashFunction = HashFunction.SHA256
                                                                }
                                                      };
               List<UfdProperty> hashSection;
               foreach (var descriptor in types)
               {
                    if (sections.TryGetValue(descriptor.Name, out hashSection))
                    {
                         var hashProperty = hashSection.FirstOrDefault(p => p.Name == file);
                         if (hashProperty != null)
                         {
                              var image = images.GetByFileName(path);
                              if (image != null)
                              {
                                   var name = descriptor.HashFunction.ToString();
                                   var value = hashProperty.Value;
                                   image.MetaData.Add(name, value);
                                   var imageHash = new ImageHash(descriptor.HashFunction, value);
                                   image.ImageHashes.Add(imageHash);
                              }
                         }
                    }
               }
          }

          /// <summary>
          /// Each image whose name matches a section gets that section's properties, except Type,
          /// as metadata. Any exception while adding is traced as a warning and the remaining
          /// images are still processed.
          /// </summary>
          private static void ReadMetaData(IEnumerable<Image> images, Dictionary<string, List<UfdProperty>> sections)
          {
               foreach (var image in images)
               {
                    var imageName = image.Name;

                    List<UfdProperty> metadata;
                    if (sections.TryGetValue(imageName, out metadata))
                    {
                         try
                         {
                              foreach (var property in metadata.Where(property => property.Name != TYPE))
                              {
                                   image.MetaData.Add(property.Name, property.Value);
                              }
                         }
                         catch (Exception e)
                         {
                              TraceService.Trace(TraceLevel.Warning, "Failed to read image address range: {0}", e);
                         }
                    }
               }
          }

          /// <summary>
          /// Zip and SelectiveZip share one loader. Any other type throws ArgumentException, and
          /// LoadDataIntoProject and LoadSplitDataIntoProject call this outside their try blocks.
          /// </summary>
          private static IUfdLoader CreateLoader(UfdType type)
          {
               switch (type)
               {
                    case UfdType.Image:
                         return new BinaryLoader();
                    case UfdType.Zip:
                    case UfdType.SelectiveZip:
                         return new ZIPLoader();
                    case UfdType.Folder:
                         return new FolderLoader();
                    case UfdType.Tar:
                         return new TARLoader();
               }

               throw new ArgumentException("Loading for type is not supported");
          }

          /// <summary>
          /// The null check is needed because a static event with no subscribers is a null
          /// delegate, and invoking it would throw.
          /// </summary>
          private static void OnFileSystemReadBegan(int items)
          {
               if (OnFileSystemReadStarted != null)
               {
                    OnFileSystemReadStarted(items);
               }
          }

          /// <summary>
          /// Relays advance counts to subscribers of OnFileAdvanced, skipping the call when there
          /// are none.
          /// </summary>
          private static void OnFileSystemReadAdvanced(int items)
          {
               if (OnFileAdvanced != null)
               {
                    OnFileAdvanced(items);
               }
          }

          /// <summary>
          /// Null, empty or "Unknown" map to Unknown. Any other text goes to Enum.Parse, which is
          /// case-sensitive and throws ArgumentException for unknown names, so "physical" fails
          /// while "Physical" parses.
          /// </summary>
          private static ExtractionTypeEnum ParseExtractionType(string extractionType)
          {
               if (string.IsNullOrEmpty(extractionType) || extractionType == "Unknown")
               {
                    return Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.Unknown;
               }
               return (ExtractionTypeEnum)Enum.Parse(typeof(ExtractionTypeEnum), extractionType);
          }

          /// <summary>
          /// Returns false for an empty or rooted name, or when any segment split on either slash
          /// contains ".." and is only dots and spaces. Examples: "photos/a.jpg" gives true,
          /// "sub/../x" gives false because of the ".." segment, and "a..b/x" gives true because
          /// "a..b" trims to non-empty text.
          /// </summary>
          private static bool IsRelativeToFolder(string name)
          {
               if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name))
               {
                    return false;
               }

               return !name.Split('\\', '/').Any(s => s.Contains("..") && s.Trim(' ', '.').Length == 0);
          }

          /// <summary>
          /// Mirrors ParseExtractionType without throwing: the same Unknown cases return true, and
          /// other text uses the case-sensitive Enum.TryParse.
          /// </summary>
          private static bool TryParseExtractionType(string extractionType, out ExtractionTypeEnum extractionTypeEnum)
          {
               if (string.IsNullOrEmpty(extractionType) || extractionType == "Unknown")
               {
                    extractionTypeEnum = Zalvetor.Physical.Chains.Domain.ExtractionTypeEnum.Unknown;
                    return true;
               }

               return Enum.TryParse<ExtractionTypeEnum>(extractionType, out extractionTypeEnum);
          }

          /// <summary>
          /// Reads index.xml from the .ufd's folder. Only root children named EvidenceFiles are
          /// read, and each of their child elements describes one file. Each file becomes a node in
          /// the evidence-kind file system and a ManualEvidence entry, carrying its MD5 from the
          /// .ufd's MD5 section when one is listed. Bookmarked files also get an entity bookmark. A
          /// failure on one file is logged and the next file is read; any other failure ends the
          /// whole read with a log entry. A missing index.xml adds nothing.
          /// </summary>
          public static void ReadManualEvidence(ManualEvidenceType evidenceType, UfdFile ufdFile, ProjectState projectState)
          {
               try
               {
                    // gets the md5 and sha256 values for images
                    List<UfdProperty> md5Images;
                    // TryGetValue leaves the list null when the section is absent; the MD5 lookup
                    // below checks for that.
                    ufdFile.Sections.TryGetValue(MD5_SECTION, out md5Images);
                    List<UfdProperty> sha256Images;
                    ufdFile.Sections.TryGetValue(SHA256_SECTION, out sha256Images);

                    var ufdPath = ufdFile.Path;
                    var directoryName = LongPath.GetDirectoryName(ufdPath);
                    var indexXmlPath = Path.Combine(directoryName, "index.xml");
                    if (LongFile.Exists(indexXmlPath))
                    {
                         using (var stream = LongFile.OpenRead(indexXmlPath))
                         {
                              var xDoc = XDocument.Load(stream);
                              // Start from root element = Evidences
                              foreach (var evidenceFiles in xDoc.Root.Elements())
                              {
                                   // Foreach evidenced file we add to our Manual Evidence logic
                                   if (evidenceFiles.Name.LocalName == "EvidenceFiles")
                                   {
                                        foreach (var file in evidenceFiles.Elements())
                                        {
                                             var name = string.Empty;
                                             try
                                             {
                                                  name = file.GetAttribute("Name");
                                                  var bookmarkStr = file.GetAttribute("Bookmark");
                                                  var note = file.GetAttribute("Note");
                                                  var size = file.GetAttribute("Size");
                                                  var length = file.GetAttribute("Length");
                                                  var creationDate = file.GetAttribute("CreationDate");
                                                  var type = file.GetAttribute("FileType");
                                                  var category = file.GetAttribute("Category");

                                                  // Only the exact strings "true" and "True" count as
                                                  // bookmarked.
                                                  var bookmark = (bookmarkStr == "true" || bookmarkStr == "True");


                                                  TimeSpan len;
                                                  // If parsing fails, len stays TimeSpan.Zero, which
                                                  // is passed on as the evidence length.
                                                  TimeSpan.TryParse(length, out len);

                                                  TimeStamp time = null;
                                                  DateTimeOffset dt;
                                                  // An unparseable or missing date leaves time null,
                                                  // so the node, the evidence entry and any bookmark
                                                  // get a null time.
                                                  if (DateTimeOffset.TryParse(creationDate, out dt))
                                                  {
                                                       time = new TimeStamp(dt);
                                                  }

                                                  var filePath = Path.Combine(directoryName, name);
                                                  var fileNode = Node.CreateFile();
                                                  fileNode.Deleted = DeletedState.Intact;
                                                  fileNode.Name = Path.GetFileName(name);
                                                  // The node is added before the location and
                                                  // existence checks, so a file that is outside the
                                                  // folder or missing still appears in the tree
                                                  // without data.
                                                  projectState.DataStore.ManualEvidenceFileSystems[evidenceType.ToString()].Children.Add(fileNode);
                                                  // The file type goes in as the first tag, which the
                                                  // bookmark code below uses to build its entity type
                                                  // name.
                                                  fileNode.Tags.Add(type);
                                                  fileNode.CreationTime = time;
                                                  if (!IsRelativeToFolder(name))
                                                  {
                                                       TraceService.Trace(TraceLevel.Error, "File {0} is not located under {1}", name, directoryName);
                                                  }
                                                  else if (!LongFile.Exists(filePath))
                                                  {
                                                       TraceService.Trace(TraceLevel.Error, "File {0} doesn't exist at {1}", name, filePath);
                                                  }
                                                  else
                                                  {
                                                       // The stream is opened here and held by the chunk
                                                       // for the node's data; it is not closed in this
                                                       // method.
                                                       var fs = LongFile.OpenRead(filePath);
                                                       var chunk = new Chunk(fs, 0, fs.Length);
                                                       fileNode.Data = new MemoryRange(new[] { chunk });
                                                  }
                                                  // gets the md5 for this file
                                                  string md5Value = null;
                                                  if (md5Images != null)
                                                  {
                                                       // The MD5 entry is matched on the raw Name
                                                       // attribute, path separators included, not on the
                                                       // combined path.
                                                       var md5Image = md5Images.FirstOrDefault(u => u.Name == name);
                                                       if (md5Image != null)
                                                       {
                                                            md5Value = md5Image.Value;
                                                       }
                                                  }
                                                  
                                                  var managed = new ManualEvidence(evidenceType, fileNode, category, note, type, len, time, md5Value);
                                                  projectState.DataStore.ManualEvidence[evidenceType].Add(managed);

                                                  if (bookmark)
                                                  {
                                                       var entityTypeName =
                                                            ResourceService.GetString(string.Format("Global{0}", managed.Node.Tags.FirstOrDefault()));
                                                       var entityBookmark = new EntityBookmark
                                                                 {
                                                                      CreationDate = time,
                                                                      LastModifiedDate = time,
                                                                      Description = string.Empty,
                                                                      Entity = managed.Node,
                                                                      EntityTypeName = entityTypeName,
                                                                      BookmarkId = projectState.EntityBookmarks.Count + 1,
                                                                      Name = managed.Node.Name,
                                                                      ProjectGuid = projectState.Guid
                                                                 };
                                                       projectState.EntityBookmarks.Add(entityBookmark);

                                                       var favReportManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
                                                       // Bookmarked evidence nodes are marked excluded in
                                                       // the favorites manager by node Id.
                                                       favReportManager.SetExcluded(managed.Node.Id, true);
                                                  }
                                             }
                                             catch (Exception e)
                                             {
                                                  // The name is empty only if reading the Name
                                                  // attribute itself failed, so the trace leaves the
                                                  // name out in that case.
                                                  if (string.IsNullOrEmpty(name))
                                                  {
                                                       TraceService.Trace(TraceLevel.Error,
                                                                          "Failed reading evidence information for file.");
                                                  }
                                                  else
                                                  {
                                                       TraceService.Trace(TraceLevel.Error,
                                                                          "Failed reading evidence information for file (Name: {0}).",
                                                                          name);
                                                  }
                                                  LoggerService.WriteError(e);
                                             }
                                        }
                                   }

                              }
                         }
                    }
               }
               catch (Exception e)
               {
                    TraceService.Trace(TraceLevel.Error, "Failed reading evidence information.");
                    LoggerService.WriteError(e);
               }
          }
     }
}
