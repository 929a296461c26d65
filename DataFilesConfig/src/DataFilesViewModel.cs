/*
 * Moves data between the flat configuration section and an editable per-category model. Init reads
 * the DataFiles entries into a dictionary keyed by EntryId, splitting each semicolon-joined
 * extension string. It then attaches each stored signature to the entry named by its DataFileId.
 * Callers edit the dictionary exposed by DataFiles, and SaveChanges empties both configuration
 * collections, rebuilds them from that dictionary and raises the dirty flag. When construction
 * finds no entries, SetDefaultConfiguration fills the dictionary with eight built-in categories;
 * these reach the configuration only once SaveChanges runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataFilesConfig.DataFiles;

namespace DataFilesConfig
{
    public class DataFilesViewModel
    {
        // ReSharper disable InconsistentNaming
        public const string JpgHeader       = @"\xFF\xD8";
        /// <summary>
        /// These are verbatim strings, so each backslash-x sequence stays as literal characters in
        /// Header rather than becoming a single character. Header is stored and saved exactly as
        /// written here.
        /// </summary>
        public const string JpgFooter       = @"\xFF\xD9";
        public const string PngHeader       = @"\x89PNG";
        public const string BmpHeader       = @"BM";
        public const string GifHeader       = @"GIF8";
        public const string AmrHeader       = @"#!AMR";
        public const string Mp4Header       = @"\x00\x00\x00?ftyp";

        /// <summary>
        /// Extension lists are semicolon-separated glob patterns. ToExtList drops empty pieces, so
        /// a trailing semicolon, as in this image list, adds nothing; this list yields five
        /// patterns.
        /// </summary>
        public const string ImageFileExtensions         = "*.jpg;*.jpeg;*.gif;*.png;*.bmp;";
        public const string AudioFileExtensions         = "*.wav;*.mp3;*.mid;*.wma;*.midi;*.amr;*.aac;*.qcp;*.imy;*.mmf;*.xmf;*.m4a;*.3ga;*.ogg;*.caf";
        public const string VideoFileExtensions         = "*.avi;*.mpg;*.wmv;*.3gp;*.3g2;*.mp4;*.mov;*.m4v;*.mod;*.vob;*.mts";
        public const string DocumentFileExtensions      = @"*.doc;*.docx;*.docm;*.pdf;*.xlsx;*.xlsm;*.xlsb;*.xls;*.ods;*.ppt;*.pptx;*.odt;*.wps;*.xps;*.dot;*.dotm;*.xltx;*.xltm;*.vsd;*.vsdx;*.mpp;*.mpt;*.mpx";
        public const string TextFileExtensions          = "*.txt;*.xml;*.html;";
        public const string ConfigurationFileExtensions = "*.plist;*.conf;*.config";
        public const string ApplicationFileExtensions   = "*.apk;*.jar;*.dex;*.so;*.fbl;*.dem;*.gro;*.odex;*.sis;*.jad;*.exe;*.com;";
        // ReSharper restore InconsistentNaming

        private readonly DataFilesConfiguration _config;
        /// <summary>
        /// Working copy keyed by EntryId. Init and SetDefaultConfiguration fill it, SaveChanges
        /// writes it back, and DataFiles hands callers this same instance to edit.
        /// </summary>
        private readonly Dictionary<Guid, DataFile> _dataFiles = new Dictionary<Guid, DataFile>();

        /// <summary>
        /// A null config fails in Init on the first access to its DataFiles collection.
        /// </summary>
        public DataFilesViewModel(DataFilesConfiguration config)
        {
            _config = config;

            Init();

            // Defaults are applied only when the configuration yields no entries. They live only
            // in the dictionary here, and the configuration stays empty until SaveChanges is
            // called.
            if (IsEmpty)
                SetDefaultConfiguration();
        }

        /// <summary>
        /// Passes through to the section's flag. SaveChanges sets it to true, and nothing in this
        /// class clears it.
        /// </summary>
        private bool IsDataFilesConfigDirty
        {
            get { return _config.IsDataFilesConfigDirty; }
            set { _config.IsDataFilesConfigDirty = value; }
        }

        /// <summary>
        /// Replaces the stored configuration with the dictionary contents instead of merging.
        /// Entries removed from DataFiles therefore disappear from the configuration as well.
        /// </summary>
        public void SaveChanges()
        {
            IsDataFilesConfigDirty = true;
            // Both collections are cleared together because signatures reach entries only through
            // DataFileId. Keeping the old signatures would duplicate those written below.
            _config.DataFiles.Clear();
            _config.Signatures.Clear();

            foreach (var entry in _dataFiles.Values)
            {
                // Extensions are joined with ';', so a list holding "*.jpg" and "*.png" is stored
                // as "*.jpg;*.png". An empty list is stored as an empty string.
                var dataFileEntry = new DataFilesConfigurationEntry
                                      {
                                          Description     = entry.Description,
                                          Active          = entry.Active,
                                          EntryId         = entry.EntryId,
                                          TagAs           = entry.TagAs,
                                          Extensions      = string.Join(";", entry.Extensions.ToArray())
                                      };
                _config.DataFiles.Add(dataFileEntry);

                // Signatures are flattened into the section's single list. The owner link is the
                // DataFileId set from the enclosing entry's EntryId, not from the dictionary key.
                foreach (var sig in entry.Signatures)
                {
                    var signature = new SignatureConfiglet
                                        {
                                            Active          = sig.Active,
                                            Footer          = sig.Footer,
                                            Header          = sig.Header,
                                            MaxFooterOffset = sig.MaxFooterOffset,
                                            MaxHeaderOffset = sig.MaxHeaderOffset,
                                            Name            = sig.Name,
                                            DataFileId      = entry.EntryId
                                        };
                    _config.Signatures.Add(signature);
                }
            }
        }

        /// <summary>
        /// Refreshes the view model with whatever is currently in the configuration data
        /// </summary>
        public void RefreshViewModel()
        {
            // Clearing first prevents duplicate-key failures in Init. Unlike the constructor, an
            // empty configuration here leaves the dictionary empty instead of loading defaults.
            _dataFiles.Clear();
            Init();
        }

        /// <summary>
        /// Entries must be loaded before signatures, because each signature is looked up by
        /// DataFileId in the dictionary. Two stored entries with the same EntryId make Add throw
        /// ArgumentException.
        /// </summary>
        private void Init()
        {
            // This split keeps empty pieces, unlike ToExtList. A stored empty string becomes a
            // one-item list holding "", and "a;;b" becomes three items.
            foreach (var entry in _config.DataFiles)
            {
                // Create a view model for each data files entry and add it to the collection
                var vmEntry = new DataFile
                                  {
                                      Description = entry.Description,
                                      Active      = entry.Active,
                                      EntryId     = entry.EntryId,
                                      TagAs       = entry.TagAs,
                                      Extensions  = new List<string>(entry.Extensions.Split(new[] {';'}))
                                  };
                _dataFiles.Add(vmEntry.EntryId, vmEntry);
            }

            foreach (var signature in _config.Signatures)
            {
                // Create a view model for each signature and add it to the appropriate data file entry
                var vmSig = new Signature
                                {
                                    Active          = signature.Active,
                                    Footer          = signature.Footer,
                                    Header          = signature.Header,
                                    MaxFooterOffset = signature.MaxFooterOffset,
                                    MaxHeaderOffset = signature.MaxHeaderOffset,
                                    Name            = signature.Name
                                };
                // The indexer throws KeyNotFoundException when no loaded entry has this
                // DataFileId.
                _dataFiles[signature.DataFileId].Signatures.Add(vmSig);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. Additions, removals and edits made through it
        /// are what SaveChanges persists.
        /// </summary>
        public Dictionary<Guid, DataFile> DataFiles { get { return _dataFiles; } }

        public bool IsEmpty
        {
            // True when nothing was loaded or every entry was removed. The constructor uses it to
            // decide whether to apply defaults.
            get { return (_dataFiles.Count == 0); }
        }

        /// <summary>
        /// Builds eight categories, each with a fresh random EntryId, so every call produces a new
        /// set of ids. Descriptions come from the resource service, and the configuration is
        /// untouched until SaveChanges.
        /// </summary>
        public void SetDefaultConfiguration()
        {
            // Create the image data files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var imageDataFiles = new DataFile
                                     {
                                         EntryId  = Guid.NewGuid(),
                                         Active   = true,
                                         TagAs    = "Image",
                                         Description = Common.Resources.ResourceService.GetString("GlobalImages"),
                                         Extensions  = ToExtList(ImageFileExtensions),
                                         Signatures = new List<Signature>(
                                             new[]
                                                 {
                                                     new Signature { Name = "JPG Files", Header = JpgHeader, Active = true },
                                                     new Signature { Name = "PNG Files", Header = PngHeader, Active = true },
                                                     new Signature { Name = "BMP Files", Header = BmpHeader, Active = true },
                                                     new Signature { Name = "GIF Files", Header = GifHeader, Active = true }
                                                 }
                                             )
                                     };

            // Create the video data files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var videoDataFiles = new DataFile
                                     {
                                         EntryId = Guid.NewGuid(),
                                         Active = true,
                                         TagAs = "Video",
                                         Description = Common.Resources.ResourceService.GetString("GlobalVideos"),
                                         Extensions = ToExtList(VideoFileExtensions),
                                         Signatures = new List<Signature>(
                                             new[]
                                                 {
                                                     new Signature { Name = "MPEG-4 Multimedia Files", Header = Mp4Header, Active = true },
                                                 }
                                             )
                                     };

            // Create the audio data files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var audioDataFiles = new DataFile
                                     {
                                         EntryId = Guid.NewGuid(),
                                         Active = true,
                                         TagAs = "Audio",
                                         Description = Common.Resources.ResourceService.GetString("GlobalAudio"),
                                         Extensions = ToExtList(AudioFileExtensions),
                                         Signatures = new List<Signature>(
                                             new[]
                                                 {
                                                     new Signature { Name = "AMR Files", Header = AmrHeader, Active = true },
                                                 }
                                             )
                                     };

            // Create the text data files entry
            var textDataFiles = new DataFile
                                    {
                                        EntryId     = Guid.NewGuid(),
                                        Active      = true,
                                        TagAs       = "Text",
                                        Description = Common.Resources.ResourceService.GetString("GlobalText"),
                                        Extensions  = ToExtList(TextFileExtensions)
                                    };

            // Create the database files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var dbDataFiles = new DataFile
                                  {
                                      EntryId     = Guid.NewGuid(),
                                      Active      = true,
                                      TagAs       = "Database",
                                      Description = Common.Resources.ResourceService.GetString("GlobalDatabases"),
                                      Signatures  = new List<Signature>(
                                          new[]
                                              {
                                                  new Signature { Name = "SQLite files", Header = "SQLite", Active = true },
                                              }
                                          )
                                  };

            // Create the configuration files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var configurationDataFiles = new DataFile
                                             {
                                                 EntryId = Guid.NewGuid(),
                                                 Active = true,
                                                 TagAs = "Configuration",
                                                 Description = Common.Resources.ResourceService.GetString("GlobalConfigurations"),
                                                 Extensions = ToExtList(ConfigurationFileExtensions),
                                                 Signatures = new List<Signature>(
                                                     new[]
                                                         {
                                                             new Signature
                                                                 {
                                                                     Name = "Plist Files",
                                                                     Header = "bplist00",
                                                                     Active = true
                                                                 }
                                                         }
                                                     )
                                             };

            // Create the application files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var applicationDataFiles = new DataFile
                                           {
                                               EntryId     = Guid.NewGuid(),
                                               Active      = true,
                                               TagAs       = "Application",
                                               Description = Common.Resources.ResourceService.GetString("GlobalApplications"),
                                               Extensions  = ToExtList(ApplicationFileExtensions),
                                               Signatures  = new List<Signature>(
                                                   new[]
                                                       {
                                                           new Signature { Name   = "iOS APP",
                                                                           Header = @"\xCE\xFA\xED\xFE",
                                                                           Active = true },
                                                           new Signature { Name   = "iOS App",
                                                                           Header = @"\xCA\xFE\xBA\xBE",
                                                                           Active = true },
                                                       }
                                                   )
                                           };

            // Create the document files entry
            // ReSharper disable once UseObjectOrCollectionInitializer
            var documentDataFiles = new DataFile
                                            {
                                                EntryId     = Guid.NewGuid(),
                                                Active      = true,
                                                TagAs       = "Document",
                                                Description = Common.Resources.ResourceService.GetString("GlobalDocuments"),
                                                Extensions  = ToExtList(DocumentFileExtensions),
                                                Signatures  = new List<Signature>(
                                                    new[]
                                                        {
                                                            new Signature { Name   = "PDF Files",
                                                                            Header = @"\x25\x50\x44\x46\x2D",
                                                                            Active = true},
                                                            new Signature { Name   = "Microsoft Office Files",
                                                                             Header = @"??????????????????????????????[Content_Types].xml",
                                                                             Active = true}
                                                        }
                                                    )
                                            };

            // Clearing makes this a full reset: entries the user added or edited are dropped, not
            // merged with the defaults.
            _dataFiles.Clear();
            // The text and database categories omit Signatures or Extensions and keep the empty
            // lists from the DataFile constructor. SaveChanges then writes no signatures, or an
            // empty extension string, for them.
            DataFiles.Add(imageDataFiles.EntryId,         imageDataFiles);
            DataFiles.Add(videoDataFiles.EntryId,         videoDataFiles);
            DataFiles.Add(audioDataFiles.EntryId,         audioDataFiles);
            DataFiles.Add(textDataFiles.EntryId,          textDataFiles);
            DataFiles.Add(dbDataFiles.EntryId,            dbDataFiles);
            DataFiles.Add(configurationDataFiles.EntryId, configurationDataFiles);
            DataFiles.Add(applicationDataFiles.EntryId,   applicationDataFiles);
            DataFiles.Add(documentDataFiles.EntryId,      documentDataFiles);
        }

        /// <summary>
        /// Splits on ';' and drops empty pieces, so "*.txt;*.xml;*.html;" gives three patterns and
        /// no empty item survives. Null input throws.
        /// </summary>
        private static List<string> ToExtList(string values)
        {
            return new List<string>(values.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
