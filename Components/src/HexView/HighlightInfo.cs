using System.Drawing;

namespace Components.HexView
{
    /// <summary>
    /// Colours and level of one highlight, as the hex view paints it.
    /// </summary>
    public class HighlightInfo
    {
        public HighlightInfo(int level, Color textColor, Color bgColor)
        {
            Level = level;
            TextColor = textColor;
            BgColor = bgColor;
        }

        public int Level { get; private set; }
        public Color TextColor { get; private set; }
        public Color BgColor { get; private set; }
    }
}
