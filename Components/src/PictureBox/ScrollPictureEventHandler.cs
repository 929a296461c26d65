using System;

namespace Components.PictureBox {
    /// <summary>
    /// Delegate for scroll event (indicate pan action was taken
    /// </summary>
    /// <param name="xMovementRate">left to right rate (-1 to +1)</param>
    /// <param name="yMovementRate">top to bottom rate (-1 to +1)</param>
    public delegate void ScrollPictureEventHandler(float xMovementRate, float yMovementRate);
}
