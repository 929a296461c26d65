using System;
using System.Drawing;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Manages a hex-view configuration save data.
    /// </summary>
    [Serializable]
    public class HexViewConfigurationSavings
    {
        /// <summary>
        /// DrawLineNumbers property.
        /// </summary>
        public bool DrawLineNumbers { get; set; }

        /// <summary>
        /// DrawStringData property.
        /// </summary>
        public bool DrawStringData { get; set; }

        /// <summary>
        /// DrawSeperationLines property.
        /// </summary>
        public bool DrawSeperationLines { get; set; }

        /// <summary>
        /// DisplaySpecialBytesAsSpace property.
        /// </summary>
        public bool DisplaySpecialBytesAsSpace { get; set; }

        /// <summary>
        /// InfoBase property.
        /// </summary>
        public int InfoBase { get; set; }

        /// <summary>
        /// BackColor property.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// LineNumberColor property.
        /// </summary>
        public Color LineNumberColor { get; set; }

        /// <summary>
        /// HexDataColor property.
        /// </summary>
        public Color HexDataColor { get; set; }

        /// <summary>
        /// StringDataColor property.
        /// </summary>
        public Color StringDataColor { get; set; }

        /// <summary>
        /// SeperatingLinesColor property.
        /// </summary>
        public Color SeperatingLinesColor { get; set; }

        /// <summary>
        /// SelectionBgColor property.
        /// </summary>
        public Color SelectionBgColor { get; set; }

        /// <summary>
        /// SelectionTextColor property.
        /// </summary>
        public Color SelectionTextColor { get; set; }

        /// <summary>
        /// BookmarksMarkerBgColor property.
        /// </summary>
        public Color BookmarksMarkerBgColor { get; set; }

        /// <summary>
        /// BookmarksMarkerTextColor property.
        /// </summary>
        public Color BookmarksMarkerTextColor { get; set; }

        /// <summary>
        /// HighlightsMarkerBgColor property.
        /// </summary>
        public Color HighlightsMarkerBgColor { get; set; }

        /// <summary>
        /// HighlightsMarkerTextColor property.
        /// </summary>
        public Color HighlightsMarkerTextColor { get; set; }

        /// <summary>
        /// FileChunkMarkerBgColor property.
        /// </summary>
        public Color FileChunkMarkerBgColor { get; set; }

        /// <summary>
        /// FileChunkMarkerTextColor property.
        /// </summary>
        public Color FileChunkMarkerTextColor { get; set; }

        /// <summary>
        /// FileChunkMarkerActiveBgColor property.
        /// </summary>
        public Color FileChunkMarkerActiveBgColor { get; set; }

        /// <summary>
        /// FileChunkMarkerActiveTextColor property.
        /// </summary>
        public Color FileChunkMarkerActiveTextColor { get; set; }

        /// <summary>
        /// Font property.
        /// </summary>
        public Font Font { get; set; }
    }
}
