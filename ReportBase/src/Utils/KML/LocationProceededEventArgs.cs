using System;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// How far a KML write got: the number of items written so far (1 after the first) and the
    /// 1-based number of the file being written.
    /// </summary>
    public class LocationProceededEventArgs : EventArgs
    {
        public int ProceededLocationIndex { get; set; }

        public int FileIndex { get; set; }
    }
}
