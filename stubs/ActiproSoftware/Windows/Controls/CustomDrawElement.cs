// Stand-in for Actipro's WPF shared controls, written for this project from the calls its parts make.
using System;
using System.Windows;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls
{
    /// <summary>
    /// An element whose drawing is done by the handlers of <see cref="CustomDraw"/>, each time it
    /// renders.
    /// </summary>
    public class CustomDrawElement : FrameworkElement
    {
        public event EventHandler<CustomDrawElementCustomDrawEventArgs> CustomDraw;

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            var handler = CustomDraw;
            if (handler != null)
                handler(this, new CustomDrawElementCustomDrawEventArgs(drawingContext));
        }
    }

    public class CustomDrawElementCustomDrawEventArgs : EventArgs
    {
        public CustomDrawElementCustomDrawEventArgs(DrawingContext drawingContext)
        {
            DrawingContext = drawingContext;
        }

        public DrawingContext DrawingContext { get; private set; }
    }
}
