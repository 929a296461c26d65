using System;
using System.Drawing;

namespace Components.PictureBox {
    /// <summary>
    /// Delegate for PictureBox Paint event
    /// </summary>
    /// <param name="visibleAreaRect">Rectagle that shows area displayed in PictureBox</param>
    /// <param name="pictureBoxRect">Rectangle that represents whole image</param>
    public delegate void PictureBoxPaintedEventHandler(Rectangle visibleAreaRect, Rectangle pictureBoxRect);
}
