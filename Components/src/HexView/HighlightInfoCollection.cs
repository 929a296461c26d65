using System.Collections.Generic;

namespace Components.HexView
{
    /// <summary>
    /// The highlights of one paint, indexed by the hex view's colour look-up table.
    /// </summary>
    public class HighlightInfoCollection : List<HighlightInfo>
    {
    }
}
