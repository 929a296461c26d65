using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Data;
using Data.Core;
using Data.Fields;
using Data.Files;
using Data.Memory;
using Data.Models;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Reports;
using Plugins.Codecs;
using WPFComponents;
using WPFComponents.ModelPresenter;
using WPFComponents.VMCustomSort;
using Zalvetor.Common.Services.Infrastructure;

namespace Logic.Services.Media
{
    /// <summary>
    /// A file row of the file grids: a file node with the codec that reads it. The row's fields
    /// (name, path, size, metadata, times) are what the grid columns bind to as Fields[name]. The
    /// thumbnail and the codec's metadata are read on Load, when the row's page enters memory, and
    /// the thumbnail is dropped again on Unload.
    /// </summary>
    [CustomSort(typeof(DataFileItemCustomSort))]
    public class DataFileItem : PAItemVM
    {
        public const int ThumbnailSize = 96;

        private readonly ICodec _codec;
        private readonly Dictionary<string, DataFileField> _fields = new Dictionary<string, DataFileField>();
        private BitmapSource _thumbnail;
        private ImageFormat _imageFormat;
        private bool _imageFormatRead;
        private bool _metaDataRead;
        private IList<SourceEventVM> _sourceEvents;

        protected DataFileItem(Node node, ICodec codec)
            : base(node)
        {
            _codec = codec;

            AddField("Name", node.Name);
            AddField("Path", node.AbsolutePath);
            AddField("Size", node.Size);
            AddField("MetaData", node.MetaData.ToString());
            AddField("Created", node.CreationTime);
            AddField("Modified", node.ModifyTime);
            AddField("Accessed", node.AccessTime);
        }

        /// <summary>
        /// The row for a node read by the given codec; null when there is no node or no codec.
        /// </summary>
        public static DataFileItem GetFromCodec(Node node, ICodec codec)
        {
            if (node == null || codec == null)
                return null;

            return new DataFileItem(node, codec);
        }

        public Node Node
        {
            get { return (Node)Data; }
        }

        public ICodec Codec
        {
            get { return _codec; }
        }

        public string Name
        {
            get { return Node.Name; }
        }

        public IDictionary<string, DataFileField> Fields
        {
            get { return _fields; }
        }

        public MetaData MetaData
        {
            get { return Node.MetaData; }
        }

        public bool HasMetaData
        {
            get { return Node.MetaData.Count > 0; }
        }

        /// <summary>
        /// The bookmark text shown in the bookmark-note column; empty when not bookmarked.
        /// </summary>
        public string BookmarkTooltipText
        {
            get { return IsBookmarked ? Bookmark.Format : string.Empty; }
        }

        /// <summary>
        /// Whether the file is included in reports: checked rows are those the report exclusion
        /// list does not hold.
        /// </summary>
        public bool IsChecked
        {
            get { return !ServiceManager.Get<ReportService>().ExclusionManager.IsExcluded(Node); }
            set
            {
                ServiceManager.Get<ReportService>().ExclusionManager.SetExcluded((object)Node, !value);
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// The events the file was attached to, built on first use.
        /// </summary>
        public IList<SourceEventVM> SourceEvents
        {
            get
            {
                if (_sourceEvents == null)
                {
                    _sourceEvents = Node.SourceModels == null
                        ? new List<SourceEventVM>()
                        : Node.SourceModels.Where(e => e != null && e.Owner != null).Select(e => new SourceEventVM(e)).ToList();
                }
                return _sourceEvents;
            }
        }

        /// <summary>
        /// The picture format read from the file's first bytes: JPEG, PNG, GIF or BMP, else null.
        /// </summary>
        public ImageFormat ImageFormat
        {
            get
            {
                if (!_imageFormatRead)
                {
                    _imageFormat = ReadImageFormat(Node.Data);
                    _imageFormatRead = true;
                }
                return _imageFormat;
            }
        }

        /// <summary>
        /// The whole picture when the codec reads pictures, else null; read on every call.
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                var imageCodec = _codec as IImageCodec;
                if (imageCodec == null || !HasData)
                    return null;

                return imageCodec.GetImage(OpenData());
            }
        }

        /// <summary>
        /// The small picture shown in the grid; null until the row is loaded.
        /// </summary>
        public BitmapSource Thumbnail
        {
            get { return _thumbnail; }
            private set
            {
                _thumbnail = value;
                OnPropertyChanged(nameof(Thumbnail));
            }
        }

        /// <summary>
        /// What the file shows: one entry per tag of the node (read by the displayer of that tag),
        /// then the raw bytes and the codec's metadata.
        /// </summary>
        public IEnumerable<IDataContent> DataContent
        {
            get
            {
                foreach (var tag in Node.Tags)
                {
                    yield return new GenericDataContent<DataFileItem>(tag, this);
                }

                if (HasData)
                {
                    yield return new GenericDataContent<MemoryRange>("Binary", Node.Data);
                }

                var metaData = HasData ? _codec.GetMetaData(OpenData()) : null;
                yield return new GenericDataContent<MetaData>("MetaData", metaData ?? new MetaData());
            }
        }

        public override void Load()
        {
            base.Load();

            if (!HasData)
                return;

            if (!_metaDataRead)
            {
                var metaData = _codec.GetMetaData(OpenData());
                if (metaData != null)
                {
                    Node.MetaData.Merge(metaData);
                    _fields["MetaData"].Value = Node.MetaData.ToString();
                    OnPropertyChanged(nameof(HasMetaData));
                }
                _metaDataRead = true;
            }

            if (_thumbnail == null)
            {
                Thumbnail = _codec.GetThumbnail(OpenData(), ThumbnailSize, ThumbnailSize);
            }
        }

        public override void Unload()
        {
            base.Unload();
            Thumbnail = null;
        }

        /// <summary>
        /// Marks the fields that hold a watch-list hit, so the grid can colour them.
        /// </summary>
        public void SignHasMatches(IEnumerable<HighlightedMatch> matches)
        {
            foreach (var match in matches.Where(m => m != null && m.SearchMatch != null))
            {
                DataFileField field;
                var searchMatch = match.SearchMatch;
                if (searchMatch.FieldName == null || !_fields.TryGetValue(searchMatch.FieldName, out field))
                    continue;

                var text = field.ToString();
                var comparison = match.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                if (!string.IsNullOrEmpty(searchMatch.MatchString) && text.IndexOf(searchMatch.MatchString, comparison) >= 0)
                {
                    field.HasWatchListMatch = true;
                    searchMatch.DataFileField = field;
                }
            }
        }

        /// <summary>
        /// Selects the field a search hit named, and only that field.
        /// </summary>
        public void GetSelected(WPFSearchMatch searchMatch)
        {
            foreach (var field in _fields)
            {
                field.Value.IsSelected = searchMatch != null && field.Key == searchMatch.FieldName;
            }
        }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _thumbnail = null;
                foreach (var field in _fields.Values)
                {
                    field.Dispose();
                }
                _fields.Clear();
            }
            base.Dispose(disposing);
        }

        private bool HasData
        {
            get { return Node.Data != null && Node.Data.Length > 0; }
        }

        /// <summary>
        /// A stream of its own over the file's data, so that reading it moves no other reader.
        /// </summary>
        private Stream OpenData()
        {
            return Node.Data.GetSubRange(0, Node.Data.Length);
        }

        private void AddField(string name, object value)
        {
            _fields[name] = new DataFileField(value, name);
        }

        internal static ImageFormat ReadImageFormat(MemoryRange data)
        {
            if (data == null || data.Length < 4)
                return null;

            var header = new byte[8];
            int read;
            using (var stream = data.GetSubRange(0, Math.Min(header.Length, data.Length)))
            {
                read = stream.Read(header, 0, header.Length);
            }

            if (read >= 3 && header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF)
                return ImageFormat.Jpeg;
            if (read >= 4 && header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                return ImageFormat.Png;
            if (read >= 4 && header[0] == 'G' && header[1] == 'I' && header[2] == 'F' && header[3] == '8')
                return ImageFormat.Gif;
            if (read >= 2 && header[0] == 'B' && header[1] == 'M')
                return ImageFormat.Bmp;

            return null;
        }
    }
}
