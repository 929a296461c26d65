/*
 * A configlet with a name and two System.Drawing colors, each marked as a stored setting. Every
 * setter raises OnPropertyChanged only when the new value differs from the stored one, so
 * assigning the same value raises nothing.
 */
using System.Drawing;

namespace Services.Configuration
{
    public class HexColorConfiglet : Configlet
    {
        private string _name;
        [PropertySettings]
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }

        private Color _foreColor;
        [PropertySettings]
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Color equality also compares the named-color state, so Color.Red and
                // Color.FromArgb(255, 0, 0) count as different and raise a change.
                if (value != _foreColor)
                {
                    _foreColor = value;
                    OnPropertyChanged();
                }
            }
        }

        private Color _backColor;
        [PropertySettings]
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (value != _backColor)
                {
                    _backColor = value;
                    OnPropertyChanged();
                }
            }
        }
        
    }
}
