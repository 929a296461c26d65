using System;
using System.Windows.Controls;

namespace WPFComponents.Controls
{
    /// <summary>
    /// A selection change in a list with the keys that were held: with Shift the items from
    /// StartIndex to EndIndex are selected, with Ctrl the clicked item is toggled, and SellectAll
    /// is set when the user selected every item.
    /// </summary>
    public class SelectionChangedArgs : EventArgs
    {
        public SelectionChangedArgs(SelectionChangedEventArgs args, int startIndex, int endIndex, bool shiftIsPressed, bool ctrlIsPressed)
        {
            Args = args;
            StartIndex = startIndex;
            EndIndex = endIndex;
            ShiftIsPressed = shiftIsPressed;
            CtrlIsPressed = ctrlIsPressed;
        }

        public SelectionChangedEventArgs Args { get; private set; }

        public int StartIndex { get; private set; }

        public int EndIndex { get; private set; }

        public bool ShiftIsPressed { get; private set; }

        public bool CtrlIsPressed { get; private set; }

        public bool SellectAll { get; set; }
    }
}
