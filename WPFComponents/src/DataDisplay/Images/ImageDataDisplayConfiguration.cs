/*
 * Configuration section stored under the name ImageViewWindow, holding image viewer settings: the
 * scale range in percent, the scale step and the tracker background colour. Each setter raises a
 * property-changed notification only when the value differs, so assigning the same value is
 * silent.
 */
using System.Drawing;
using Services.Configuration;

namespace WPFComponents.DataDisplay.Images
{
    [ConfigurationSection("ImageViewWindow")]
    public class ImageDataDisplayConfiguration : ConfigurationSection
    {
        #region Members

        private int _minimumScalePercent;
        private int _maximumScalePercent;
        private int _scaleJump;
        private Color _trackerBgColor;
        #endregion

        /// <summary>
        /// TrackerBgColor gets its starting value here rather than through PropertySettings; the
        /// int fields start at 0 in this constructor.
        /// </summary>
        public ImageDataDisplayConfiguration()
        {
            TrackerBgColor = Color.LightSteelBlue;
        }

        /// <summary>
        /// The default of 50 is declared through the attribute, while the backing field itself
        /// starts at 0.
        /// </summary>
        [PropertySettings(defaultValue: 50)]
        public int MinimumScalePercent
        {
            get { return _minimumScalePercent; }
            set
            {
                if (value != _minimumScalePercent)
                {
                    _minimumScalePercent = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// No default value is declared here, unlike MinimumScalePercent.
        /// </summary>
        [PropertySettings]
        public int MaximumScalePercent
        {
            get { return _maximumScalePercent; }
            set
            {
                if (value != _maximumScalePercent)
                {
                    _maximumScalePercent = value;
                    OnPropertyChanged();
                }
            }
        }


        [PropertySettings(defaultValue: System.Configuration.ConfigurationPropertyOptions.None)]
        public int ScaleJump
        {
            get { return _scaleJump; }
            set
            {
                if (value != _scaleJump)
                {
                    _scaleJump = value;
                    OnPropertyChanged();
                }
            }
        }


        [PropertySettings]
        public Color TrackerBgColor
        {
            get { return _trackerBgColor; }
            set
            {
                // System.Drawing.Color equality also compares whether a colour is named, so a
                // named colour and an unnamed one with the same ARGB count as different and
                // notify.
                if (value != _trackerBgColor)
                {
                    _trackerBgColor = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
