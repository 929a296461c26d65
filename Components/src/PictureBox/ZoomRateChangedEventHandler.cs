using System;

namespace Components.PictureBox {
    /// <summary>
    /// Delegate for zoom rate change event
    /// </summary>
    /// <param name="zoomRate">New zoom rate</param>
    /// <param name="isFullPictureShown">True if the whole picture is shown</param>
    public delegate void ZoomRateChangedEventHandler(int zoomRate, bool isFullPictureShown);
}
