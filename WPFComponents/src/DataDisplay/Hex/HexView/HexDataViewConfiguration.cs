/*
 * Holds the persisted display settings of the hex view: which parts to draw, the font, and the
 * colors for data, selection, bookmark, highlight and file-chunk markers. It also keeps a keyed
 * set of named background and foreground color pairs. Every property setter stores the new value
 * and calls OnPropertyChanged only when the value differs from the current one, so assigning an
 * equal value raises no notification. The constructor fills in the font, the colors and the named
 * color collection, and leaves the four boolean switches at their field default of false.
 */
using System.Drawing;
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.HexView
{
  [ConfigurationSection("HexView")]
  public class HexDataViewConfiguration : ConfigurationSection
  {
    #region Private Fileds

    /// <summary>
    /// All writes in this class go through the property setters, including those in the
    /// constructor, so each real change raises a notification.
    /// </summary>
    private bool _displaySpecialBytesAsSpace;
    private bool _drawLineNumbers;
    private bool _drawStringData;
    private bool _drawSeperationLines;
    private Font _font;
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

    /// <summary>
    /// File-chunk colors come in a normal pair and an "Active" pair; the constructor gives each
    /// pair its own background and uses DarkBlue for both text colors.
    /// </summary>
    private Color _fileChunkMarkerBgColor;
    private Color _fileChunkMarkerTextColor;
    private Color _fileChunkMarkerActiveBgColor;
    private Color _fileChunkMarkerActiveTextColor;

    #endregion

    #region Properties

    /// <summary>
    /// Named color pairs indexed by Name; only the constructor assigns the property, and it does so
    /// after every entry has been added.
    /// </summary>
    public IndexingConfigletCollection<HexColorConfiglet, string> KnownModels { get; private set; }

    #region Backing properties

    /// <summary>
    /// This switch carries PropertySettings(false), while the other three carry
    /// PropertySettings(true); the constructor sets none of the four, so all start false in a new
    /// instance.
    /// </summary>
    [PropertySettings(false)]
    public bool DisplaySpecialBytesAsSpace
    {
      get
      {
        return _displaySpecialBytesAsSpace;
      }
      set
      {
        // Equality guard: assigning the current value again changes nothing and raises no
        // notification, so listeners see one notification per real change.
        if (value != _displaySpecialBytesAsSpace)
        {
          _displaySpecialBytesAsSpace = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings(true)]
    public bool DrawLineNumbers
    {
      get
      {
        return _drawLineNumbers;
      }
      set
      {
        if (value != _drawLineNumbers)
        {
          _drawLineNumbers = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings(true)]
    public bool DrawStringData
    {
      get
      {
        return _drawStringData;
      }
      set
      {
        if (value != _drawStringData)
        {
          _drawStringData = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings(true)]
    public bool DrawSeperationLines
    {
      get
      {
        return _drawSeperationLines;
      }
      set
      {
        if (value != _drawSeperationLines)
        {
          _drawSeperationLines = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Font Font
    {
      get
      {
        return _font;
      }
      set
      {
        // Font does not overload the != operator, so this is a reference comparison, and assigning
        // a new Font with the same family and size still counts as a change.
        if (value != _font)
        {
          _font = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color BackColor
    {
      get
      {
        return _backColor;
      }
      set
      {
        // Color's != compares more than the ARGB channels: Color.White and Color.FromArgb(255,
        // 255, 255) are unequal, so switching between them raises a notification even though the
        // drawn color is the same.
        if (value != _backColor)
        {
          _backColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color LineNumberColor
    {
      get
      {
        return _lineNumberColor;
      }
      set
      {
        if (value != _lineNumberColor)
        {
          _lineNumberColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color HexDataColor
    {
      get
      {
        return _hexDataColor;
      }
      set
      {
        if (value != _hexDataColor)
        {
          _hexDataColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color StringDataColor
    {
      get
      {
        return _stringDataColor;
      }
      set
      {
        if (value != _stringDataColor)
        {
          _stringDataColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color SeperatingLinesColor
    {
      get
      {
        return _seperatingLinesColor;
      }
      set
      {
        if (value != _seperatingLinesColor)
        {
          _seperatingLinesColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color SelectionBgColor
    {
      get
      {
        return _selectionBgColor;
      }
      set
      {
        if (value != _selectionBgColor)
        {
          _selectionBgColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color SelectionTextColor
    {
      get
      {
        return _selectionTextColor;
      }
      set
      {
        if (value != _selectionTextColor)
        {
          _selectionTextColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color BookmarksMarkerBgColor
    {
      get
      {
        return _bookmarksMarkerBgColor;
      }
      set
      {
        if (value != _bookmarksMarkerBgColor)
        {
          _bookmarksMarkerBgColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color BookmarksMarkerTextColor
    {
      get
      {
        return _bookmarksMarkerTextColor;
      }
      set
      {
        if (value != _bookmarksMarkerTextColor)
        {
          _bookmarksMarkerTextColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color HighlightsMarkerBgColor
    {
      get
      {
        return _highlightsMarkerBgColor;
      }
      set
      {
        if (value != _highlightsMarkerBgColor)
        {
          _highlightsMarkerBgColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color HighlightsMarkerTextColor
    {
      get
      {
        return _highlightsMarkerTextColor;
      }
      set
      {
        if (value != _highlightsMarkerTextColor)
        {
          _highlightsMarkerTextColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color FileChunkMarkerBgColor
    {
      get
      {
        return _fileChunkMarkerBgColor;
      }
      set
      {
        if (value != _fileChunkMarkerBgColor)
        {
          _fileChunkMarkerBgColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color FileChunkMarkerTextColor
    {
      get
      {
        return _fileChunkMarkerTextColor;
      }
      set
      {
        if (value != _fileChunkMarkerTextColor)
        {
          _fileChunkMarkerTextColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color FileChunkMarkerActiveBgColor
    {
      get
      {
        return _fileChunkMarkerActiveBgColor;
      }
      set
      {
        if (value != _fileChunkMarkerActiveBgColor)
        {
          _fileChunkMarkerActiveBgColor = value;
          OnPropertyChanged();
        }
      }
    }

    [PropertySettings]
    public Color FileChunkMarkerActiveTextColor
    {
      get
      {
        return _fileChunkMarkerActiveTextColor;
      }
      set
      {
        if (value != _fileChunkMarkerActiveTextColor)
        {
          _fileChunkMarkerActiveTextColor = value;
          OnPropertyChanged();
        }
      }
    }

    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Defaults are assigned through the setters, and every field starts at null or Color.Empty, so
    /// each assignment differs from the stored value and raises OnPropertyChanged during
    /// construction.
    /// </summary>
    public HexDataViewConfiguration()
    {
      // The size of 11 is measured in points because of GraphicsUnit.Point, and the trailing 0 is
      // the constructor's gdiCharSet argument.
      Font = new Font("Courier New", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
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

      // The three-argument FromArgb builds an opaque color from red, green and blue; the active
      // variant below uses different channel values.
      FileChunkMarkerBgColor = Color.FromArgb(200, 255, 180);
      FileChunkMarkerTextColor = Color.DarkBlue;

      FileChunkMarkerActiveBgColor = Color.FromArgb(175, 255, 145);
      FileChunkMarkerActiveTextColor = Color.DarkBlue;

      // The collection receives this section as its owner and item => item.Name as its key
      // selector, so each entry is indexed by its Name string. Lookups must use these names
      // exactly as written here.
      IndexingConfigletCollection<HexColorConfiglet, string> knownModels = new IndexingConfigletCollection<HexColorConfiglet, string>(this, item => item.Name);

      knownModels.Add(new HexColorConfiglet{
       Name = "PhoneDataTypePhoneNumber",
       BackColor = Color.Cyan,
       ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeDuration",
        BackColor = Color.Cyan,
        ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeAddress",
        BackColor = Color.Cyan,
        ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeCompany",
        BackColor = Color.Cyan,
        ForeColor = Color.DarkBlue
      });

      // Entries differ only in their color pair: this one and the Name, Text, Timestamp and Other
      // entries use their own colors, and the rest share Cyan on DarkBlue.
      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeEmailaddres",
        BackColor = Color.Yellow,
        ForeColor = Color.Purple
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeName",
        BackColor = Color.Green,
        ForeColor = Color.White
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeNote",
        BackColor = Color.Cyan,
        ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeWebaddress",
        BackColor = Color.Cyan,
        ForeColor = Color.DarkBlue
      });

      // The four-argument FromArgb takes alpha first, so 255 makes this color fully opaque.
      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeText",
        BackColor = Color.FromArgb(255,255,128,0),
        ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeTimestamp",
        BackColor = Color.Lime,
        ForeColor = Color.DarkBlue
      });

      knownModels.Add(new HexColorConfiglet
      {
        Name = "PhoneDataTypeOther",
        BackColor = Color.SteelBlue,
        ForeColor = Color.White
      });

      // Published only after all eleven entries are in place.
      KnownModels = knownModels;
    }

    #endregion
  }
}
