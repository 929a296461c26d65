/*
 * Holds the state of one side pane of a table view: whether it is open, its size and its content
 * type. Setting IsOpen or Size to a different value sets HasChanges, and only code inside this
 * assembly can clear it. Setting ContentType never sets the flag. A new pane starts closed with a
 * zero-pixel size.
 */
using System;
using System.Windows;

namespace WPFComponents.ModelPresenter
{


    public class PaneLayout : IComparable<PaneLayout>
    {
        private Boolean _isOpen;
        private GridLength _size;

        public PaneLayout()
        {
            _isOpen = false;
            _size = GetDefaultSize();
        }

        public PaneLayout(Boolean isOpen, GridLength size)
        {
            _isOpen = isOpen;
            _size = size;
        }

        /// <summary>
        /// The setter is internal, so outside code can read the flag but cannot reset it.
        /// </summary>
        public Boolean HasChanges { get; internal set; }

        public static GridLength GetDefaultSize()
        {
            return new GridLength(0, GridUnitType.Pixel);
        }

        public Boolean IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    HasChanges = true;
                }
            }
        }

        public GridLength Size
        {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    HasChanges = true;
                }
            }
        }

        public Type ContentType { get; set; }

        public Int32 CompareTo(PaneLayout other)
        {
            // Gives 0 only when open state, size and content type all match. Any difference gives
            // -1, whichever side is compared against which.
            if (IsOpen != other.IsOpen)
            {
                return -1;
            }
            if (Size != other.Size)
            {
                return -1;
            }
            if (ContentType != other.ContentType)
            {
                return -1;
            }
            return 0;
        }

        public PaneLayout Clone()
        {
            // The copy is built through the two-argument constructor, so the clone starts with
            // HasChanges false.
            return new PaneLayout(IsOpen, Size)
                {
                    ContentType = ContentType
                };
        }
    }
}
