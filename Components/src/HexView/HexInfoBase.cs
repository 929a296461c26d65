using System;

namespace Components.HexView {
    /// <summary>
    /// Base to display
    /// </summary>
    public enum HexInfoBase
    {
        /// <summary>Decimal representation for all</summary>
        Decimal = 0,
        /// <summary>Hex representation for all</summary>
        Hex,
        /// <summary>First column in decimal, second column in hex</summary>
        Both,
    }
}
