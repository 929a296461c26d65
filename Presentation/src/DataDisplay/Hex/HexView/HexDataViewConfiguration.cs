/*
 * Holds the hex view's display settings as one configuration section: four on/off switches, a
 * font, fifteen colors and a keyed list of color pairs for named data types. Every settable
 * property follows the same pattern. It stores the new value and calls OnPropertyChanged only when
 * that value differs from the stored one, so listeners hear about real changes only. The
 * constructor sets the defaults through those setters and fills KnownModels once. The collection
 * itself can't be replaced from outside; only its items can change.
 */
using System.Drawing;
using Services.Configuration;

namespace Presentation.DataDisplay.Hex.HexView
{
    [ConfigurationSection("HexView")]
    public class HexDataViewConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Backing fields for the four switches. None is assigned in the constructor, so each
        /// starts as false until its property is set.
        /// </summary>
        private bool _displaySpecialBytesAsSpace;
        private bool _drawLineNumbers;
        private bool _drawStringData;
        private bool _drawSeperationLines;
        private Font _font;

        /// <summary>
        /// Backing fields for the colors. Before the constructor runs, each holds the default Color
        /// value, which compares unequal to every named color, so each default assignment below
        /// raises a change notification.
        /// </summary>
        private Color _backColor;
        private Color _lineNumberColor;
        private Color _hexDataColor;
        private Color _stringDataColor;
        private Color _seperatingLinesColor;
        private Color _selectionBgColor;
        private Color _selectionTextColor;
        private Color _bookmarksMarkerBgColor;
        private Color _bookmarksMarkerTextColor;
        private Color _highlightsMarkerBgColor;
        private Color _highlightsMarkerTextColor;
        private Color _fileChunkMarkerBgColor;
        private Color _fileChunkMarkerTextColor;
        private Color _fileChunkMarkerActiveBgColor;
        private Color _fileChunkMarkerActiveTextColor;

        /// <summary>
        /// Colors per named data type, keyed by each item's Name through the selector passed to the
        /// collection. The private setter means only this class can assign the collection.
        /// </summary>
        public IndexingConfigletCollection<HexColorConfiglet, string> KnownModels { get; private set; }

        public HexDataViewConfiguration()
        {
            // Defaults go through the properties rather than the fields, so each one passes the
            // changed-value check and raises OnPropertyChanged.
            Font = new Font("Courier New", 11, FontStyle.Regular);
            BackColor = Color.White;
            LineNumberColor = Color.Gray;
            HexDataColor = Color.DarkBlue;
            StringDataColor = Color.DarkRed;
            SeperatingLinesColor = Color.Black;
            SelectionBgColor = Color.Black;
            SelectionTextColor = Color.Yellow;
            BookmarksMarkerBgColor = Color.Firebrick;
            BookmarksMarkerTextColor = Color.White;
            HighlightsMarkerBgColor = Color.LightPink;
            HighlightsMarkerTextColor = Color.DarkBlue;
            // The plain and active file-chunk backgrounds are built from different RGB values,
            // while both keep the same dark blue text color.
            FileChunkMarkerBgColor = Color.FromArgb(200, 255, 180);
            FileChunkMarkerTextColor = Color.DarkBlue;
            FileChunkMarkerActiveBgColor = Color.FromArgb(175, 255, 145);
            FileChunkMarkerActiveTextColor = Color.DarkBlue;


            // The collection receives this section and item => item.Name as its key selector, and
            // the initializer adds the eleven entries one by one. Each entry has a distinct Name,
            // so no key repeats. Most use cyan on dark blue; the Emailaddres, Name, Text,
            // Timestamp and Other entries have their own pairs.
            KnownModels = new IndexingConfigletCollection<HexColorConfiglet, string>(this, item => item.Name)
            {
                new HexColorConfiglet {Name = "PhoneDataTypePhoneNumber", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeDuration", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeAddress", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeCompany", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeEmailaddres", BackColor = Color.Yellow, ForeColor = Color.Purple},
                new HexColorConfiglet {Name = "PhoneDataTypeName", BackColor = Color.Green, ForeColor = Color.White},
                new HexColorConfiglet {Name = "PhoneDataTypeNote", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeWebaddress", BackColor = Color.Cyan, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeText", BackColor = Color.FromArgb(0xff, 0xff, 0x80, 0x00), ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeTimestamp", BackColor = Color.Lime, ForeColor = Color.DarkBlue},
                new HexColorConfiglet {Name = "PhoneDataTypeOther", BackColor = Color.SteelBlue, ForeColor = Color.White},
            };
        }

        /// <summary>
        /// Every property below repeats this setter: compare with the stored value, store, then
        /// notify. Assigning the value already held does nothing and raises no event.
        /// </summary>
        [PropertySettings(false)]
        public bool DisplaySpecialBytesAsSpace { get { return _displaySpecialBytesAsSpace; } set { if (value != _displaySpecialBytesAsSpace) { _displaySpecialBytesAsSpace = value; OnPropertyChanged(); } } }

        [PropertySettings(true)]
        public bool DrawLineNumbers { get { return _drawLineNumbers; } set { if (value != _drawLineNumbers) { _drawLineNumbers = value; OnPropertyChanged(); } } }

        [PropertySettings(true)]
        public bool DrawStringData { get { return _drawStringData; } set { if (value != _drawStringData) { _drawStringData = value; OnPropertyChanged(); } } }

        [PropertySettings(true)]
        public bool DrawSeperationLines { get { return _drawSeperationLines; } set { if (value != _drawSeperationLines) { _drawSeperationLines = value; OnPropertyChanged(); } } }
        
        [PropertySettings]
        public Font Font { get { return _font; } set { if (value != _font) { _font = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Color's != takes the naming state into account as well as the ARGB value. A named color
        /// and an unnamed one with the same ARGB therefore count as different, and swapping one for
        /// the other raises a change.
        /// </summary>
        [PropertySettings]
        public Color BackColor { get { return _backColor; } set { if (value != _backColor) { _backColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color LineNumberColor { get { return _lineNumberColor; } set { if (value != _lineNumberColor) { _lineNumberColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color HexDataColor { get { return _hexDataColor; } set { if (value != _hexDataColor) { _hexDataColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color StringDataColor { get { return _stringDataColor; } set { if (value != _stringDataColor) { _stringDataColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color SeperatingLinesColor { get { return _seperatingLinesColor; } set { if (value != _seperatingLinesColor) { _seperatingLinesColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color SelectionBgColor { get { return _selectionBgColor; } set { if (value != _selectionBgColor) { _selectionBgColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color SelectionTextColor { get { return _selectionTextColor; } set { if (value != _selectionTextColor) { _selectionTextColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color BookmarksMarkerBgColor { get { return _bookmarksMarkerBgColor; } set { if (value != _bookmarksMarkerBgColor) { _bookmarksMarkerBgColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color BookmarksMarkerTextColor { get { return _bookmarksMarkerTextColor; } set { if (value != _bookmarksMarkerTextColor) { _bookmarksMarkerTextColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color HighlightsMarkerBgColor { get { return _highlightsMarkerBgColor; } set { if (value != _highlightsMarkerBgColor) { _highlightsMarkerBgColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color HighlightsMarkerTextColor { get { return _highlightsMarkerTextColor; } set { if (value != _highlightsMarkerTextColor) { _highlightsMarkerTextColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color FileChunkMarkerBgColor { get { return _fileChunkMarkerBgColor; } set { if (value != _fileChunkMarkerBgColor) { _fileChunkMarkerBgColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color FileChunkMarkerTextColor { get { return _fileChunkMarkerTextColor; } set { if (value != _fileChunkMarkerTextColor) { _fileChunkMarkerTextColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color FileChunkMarkerActiveBgColor { get { return _fileChunkMarkerActiveBgColor; } set { if (value != _fileChunkMarkerActiveBgColor) { _fileChunkMarkerActiveBgColor = value; OnPropertyChanged(); } } }

        [PropertySettings]
        public Color FileChunkMarkerActiveTextColor { get { return _fileChunkMarkerActiveTextColor; } set { if (value != _fileChunkMarkerActiveTextColor) { _fileChunkMarkerActiveTextColor = value; OnPropertyChanged(); } } }
    }
}
