/*
 * Describes one colored span of a hex view: where it starts, how long it is, its nesting level,
 * its background and text colors, and an optional Value and Tag. Regions sort by Offset, and by
 * Level when offsets are equal.
 */
using System;
using System.Drawing;

namespace Components.HexView
{
    public class HexControlHighlightRegion : IComparable<HexControlHighlightRegion>
    {
        #region C'tor

        /// <summary>
        /// Leaves the numbers at zero and the colors at Color.Empty, to be set through the
        /// properties.
        /// </summary>
        public HexControlHighlightRegion ()
        {
        }

        public HexControlHighlightRegion (int level, long offset, long length, Color colorBg, Color colorText)
        {
            Level = level;
            Offset = offset;
            Length = length;
            ColorBg = colorBg;
            ColorText = colorText;
        }

        #endregion

        #region IComparable<HexControlHighlightRegion> Members

        /// <summary>
        /// For example, regions at offset 16 with levels 2 and 0, and one at offset 8, sort as 8,
        /// then 16 level 0, then 16 level 2. Length is ignored, so two regions with the same offset
        /// and level compare equal.
        /// </summary>
        public int CompareTo (HexControlHighlightRegion other)
        {
            var result = Offset.CompareTo(other.Offset);
            if (result != 0)
            {
                return result;
            }
            return Level.CompareTo(other.Level);
        }

        #endregion

        #region Properties

        public int Level { get; set; }
        public long Offset { get; set; }
        public long Length { get; set; }
        public Color ColorBg { get; set; }
        public Color ColorText { get; set; }
        public String Value { get; set; }
        public Object Tag { get; set; }

        #endregion
    }
}
