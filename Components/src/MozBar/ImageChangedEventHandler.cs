using System;

namespace Components.MozBar {
    /// <summary>
    /// Delegate for the MozItemImageChanged event.
    /// </summary>	
    public delegate void ImageChangedEventHandler(object sender, ImageChangedEventArgs e);
}
